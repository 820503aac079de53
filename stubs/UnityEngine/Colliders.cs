// Stand-in for the Unity engine: colliders, each a box or a sphere in world space.
using System;

namespace UnityEngine
{
    /// <summary>A collider is a box in its transform's space (capsules and meshes too) or a world sphere.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual bool IsSphere => false;
        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.one;
        internal virtual float LocalRadius => 0;
        internal Vector3 WorldCenter => transform.TransformPoint(LocalCenter);
        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return LocalRadius * Mathf.Max(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
        }
        internal bool Live => this && enabled && gameObject.activeInHierarchy;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>The world axis-aligned box around the collider.</summary>
        public Bounds bounds
        {
            get
            {
                if (IsSphere) { float r = WorldRadius; return new Bounds(WorldCenter, Vector3.one * (2 * r)); }
                Vector3 h = LocalSize * 0.5f, c = LocalCenter;
                var b = new Bounds(transform.TransformPoint(c - h), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) != 0 ? -h.x : h.x, (i & 2) != 0 ? -h.y : h.y, (i & 4) != 0 ? -h.z : h.z)));
                return b;
            }
        }

        /// <summary>The point of the collider nearest to p (p itself when inside).</summary>
        internal Vector3 Closest(Vector3 p)
        {
            if (IsSphere)
            {
                Vector3 c = WorldCenter, d = p - c;
                float r = WorldRadius;
                return d.sqrMagnitude <= r * r ? p : c + d.normalized * r;
            }
            Vector3 l = transform.InverseTransformPoint(p), h = LocalSize * 0.5f, lc = LocalCenter;
            return transform.TransformPoint(Vector3.Max(lc - h, Vector3.Min(lc + h, l)));
        }

        /// <summary>Casts a sphere of radius r (0: a ray) from o along the unit direction d; an origin inside misses, as in Unity.</summary>
        internal bool Cast(Vector3 o, Vector3 d, float r, out float distance, out Vector3 normal, out Vector3 point)
        {
            distance = 0; normal = point = Vector3.zero;
            if (IsSphere)
            {
                Vector3 c = WorldCenter, oc = o - c;
                float R = WorldRadius, big = R + r, b = Vector3.Dot(oc, d), cc = oc.sqrMagnitude - big * big;
                if (cc <= 0) return false;
                float disc = b * b - cc;
                if (disc < 0) return false;
                distance = -b - (float)Math.Sqrt(disc);
                if (distance < 0) return false;
                normal = (o + d * distance - c).normalized;
                point = c + normal * R;
                return true;
            }
            Vector3 s = transform.lossyScale, h = LocalSize * 0.5f, lc = LocalCenter;
            Vector3 grow = new Vector3(Grow(r, s.x), Grow(r, s.y), Grow(r, s.z));
            Vector3 lo = transform.InverseTransformPoint(o), ld = transform.InverseTransformPoint(o + d) - lo;
            if (!Physics.Slab(lo, ld, lc - h - grow, lc + h + grow, out distance, out int axis)) return false;
            Vector3 n = Vector3.zero;
            n[axis] = -Math.Sign(ld[axis]) * Math.Sign(s[axis] == 0 ? 1 : s[axis]);
            normal = transform.TransformDirection(n).normalized;
            point = o + d * distance - normal * r;
            return true;
        }
        static float Grow(float r, float s) => r == 0 || s == 0 ? 0 : r / Math.Abs(s);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override bool IsSphere => true;
        internal override Vector3 LocalCenter => center;
        internal override float LocalRadius => radius;
    }

    /// <summary>An upright capsule, taken as the box around it.</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius);
    }

    /// <summary>No mesh data is kept here: a mesh collider is the unit cube of its transform (Unity's cube mesh).</summary>
    public class MeshCollider : Collider { }
}
