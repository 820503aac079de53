// Stand-in for the Unity engine: physics without dynamics. Queries answer from the live colliders; each
// fixed step moves the rigidbodies and sends the trigger and collision messages of the pairs that touch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
        /// <summary>The transform of the rigidbody hit, else of the collider, as in Unity.</summary>
        public Transform transform { get { Rigidbody rb = rigidbody; return rb ? rb.transform : collider ? collider.transform : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        public Collider thisCollider, otherCollider;
    }

    /// <summary>What a collision message tells about the other collider.</summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
        public GameObject gameObject { get { Rigidbody rb = rigidbody; return rb ? rb.gameObject : collider ? collider.gameObject : null; } }
        public Transform transform => gameObject ? gameObject.transform : null;
    }

    public struct LayerMask
    {
        // The built-in layers and the named layer the game looks up.
        static readonly Dictionary<string, int> names = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "Player", 11 },
        };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        /// <summary>
        /// Only the names in the table above are known; any other gives -1, even if a project
        /// defines that layer in Unity's settings.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName != null && names.TryGetValue(layerName, out int l) ? l : -1;
    }

    public static partial class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers { get; set; } = true;
        internal const float Skin = 0.01f, Gap = 0.001f;

        internal readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider a, b;
            public readonly bool trigger;
            public Pair(Collider a, Collider b, bool trigger) { this.a = a; this.b = b; this.trigger = trigger; }
            public bool Equals(Pair p) => trigger == p.trigger &&
                (ReferenceEquals(a, p.a) && ReferenceEquals(b, p.b) || ReferenceEquals(a, p.b) && ReferenceEquals(b, p.a));
            public override bool Equals(object o) => o is Pair p && Equals(p);
            public override int GetHashCode() => (RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b)) * 2 + (trigger ? 1 : 0);
        }
        static readonly HashSet<Pair> ignored = new HashSet<Pair>();
        static HashSet<Pair> touching = new HashSet<Pair>();

        internal static List<Collider> LiveColliders() =>
            Engine.objects.Where(g => g && g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().Where(c => c && c.enabled).ToList();

        // ---- queries ----
        static bool Accepts(Collider c, int mask, QueryTriggerInteraction q) =>
            (mask & (1 << c.gameObject.layer)) != 0 &&
            (!c.isTrigger || q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);

        static List<RaycastHit> CastAll(Vector3 origin, Vector3 direction, float radius, float maxDistance, int mask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f) return hits;
            Vector3 d = direction.normalized;
            foreach (Collider c in LiveColliders())
                if (Accepts(c, mask, q) && c.Cast(origin, d, radius, out float dist, out Vector3 n, out Vector3 p) && dist <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = dist, normal = n, point = p });
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }
        static bool First(List<RaycastHit> hits, out RaycastHit hit) { hit = hits.Count > 0 ? hits[0] : default; return hits.Count > 0; }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            CastAll(origin, direction, 0, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            First(CastAll(origin, direction, 0, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        /// <summary>
        /// Hits come back sorted nearest first here; Unity promises no order for RaycastAll.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            CastAll(origin, direction, 0, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(start, end - start, (end - start).magnitude, layerMask, queryTriggerInteraction);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            First(CastAll(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            LiveColliders().Where(c => Accepts(c, layerMask, queryTriggerInteraction) && (c.Closest(position) - position).sqrMagnitude <= radius * radius).ToArray();

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore) ignored.Add(new Pair(collider1, collider2, false)); else ignored.Remove(new Pair(collider1, collider2, false));
        }
        internal static bool Ignored(Collider a, Collider b) => ignored.Contains(new Pair(a, b, false));

        // ---- geometry ----
        /// <summary>Where the ray o + t d (t >= 0) enters the box lo..hi, and across which axis; an origin inside misses.</summary>
        internal static bool Slab(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi, out float t, out int axis)
        {
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            t = 0; axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > enter) { enter = t1; axis = i; }
                exit = Math.Min(exit, t2);
            }
            if (axis < 0 || enter > exit || enter < 0) return false;
            t = enter;
            return true;
        }

        /// <summary>Moves the box by motion until it meets a solid collider that blocks, then slides along it;
        /// gives the displacement made and adds the normals met to hits. Colliders already overlapped are passed through.</summary>
        internal static Vector3 Slide(Bounds box, Vector3 motion, Func<Collider, bool> blocks, List<Vector3> hits)
        {
            var obstacles = LiveColliders().Where(o => !o.isTrigger && blocks(o)).Select(o => o.bounds).ToList();
            Vector3 moved = Vector3.zero;
            for (int i = 0; i < 4 && motion.sqrMagnitude > 1e-12f; i++)
            {
                float best = 1;
                Vector3 normal = Vector3.zero;
                foreach (Bounds ob in obstacles)
                    if (Slab(box.center, motion, ob.min - box.extents, ob.max + box.extents, out float t, out int axis) && t < best)
                    {
                        best = t;
                        normal = Vector3.zero;
                        normal[axis] = -Math.Sign(motion[axis]);
                    }
                Vector3 step = motion * best + normal * Gap;
                moved += step;
                box.center += step;
                if (best >= 1) break;
                hits.Add(normal);
                motion *= 1 - best;
                motion -= normal * Vector3.Dot(motion, normal);
            }
            return moved;
        }

        static bool Touch(Collider a, Collider b)
        {
            if (a.IsSphere) return (b.Closest(a.WorldCenter) - a.WorldCenter).magnitude <= a.WorldRadius + Skin;
            if (b.IsSphere) return (a.Closest(b.WorldCenter) - b.WorldCenter).magnitude <= b.WorldRadius + Skin;
            // Two colliders that are not spheres count as touching when their axis-aligned bounds,
            // grown by Skin, overlap, so rotated or non-box shapes can touch here where Unity's
            // exact shapes would not.
            Bounds x = a.bounds;
            x.extents += Vector3.one * Skin;
            return x.Intersects(b.bounds);
        }

        // ---- the fixed step ----
        static Component Body(Collider c) => c.attachedRigidbody;
        static bool Dynamic(Collider c) { Rigidbody rb = c.attachedRigidbody; return rb && !rb.isKinematic; }
        static Vector3 Velocity(Collider c)
        {
            Rigidbody rb = c.attachedRigidbody;
            return rb && !rb.isKinematic ? rb.stepVelocity : Vector3.zero;
        }

        internal static void Simulate(float step)
        {
            var active = Engine.objects.Where(g => g && g.activeInHierarchy).SelectMany(g => g.components).ToList();
            foreach (Rigidbody rb in active.OfType<Rigidbody>()) if (rb) rb.Step(step);
            // A Rigidbody2D is only turned by its angularVelocity, in degrees per second about
            // world z; it is not moved, and it takes no part in the contacts below.
            foreach (Rigidbody2D rb in active.OfType<Rigidbody2D>()) if (rb) rb.transform.Rotate(0, 0, rb.angularVelocity * step, Space.World);

            List<Collider> live = LiveColliders();
            Component[] body = live.Select(Body).ToArray();
            Bounds[] box = live.Select(c => { Bounds b = c.bounds; b.extents += Vector3.one * Skin; return b; }).ToArray();
            var now = new HashSet<Pair>();
            var events = new List<(Pair pair, string phase)>();
            for (int i = 0; i < live.Count; i++)
            {
                if (!body[i]) continue;
                for (int j = 0; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (i == j || body[j] && (j < i || ReferenceEquals(body[i], body[j])) || Ignored(a, b)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Dynamic(a) && !Dynamic(b) || !box[i].Intersects(box[j]) || !Touch(a, b)) continue;
                    var p = new Pair(a, b, trigger);
                    if (now.Add(p)) events.Add((p, touching.Contains(p) ? "Stay" : "Enter"));
                }
            }
            foreach (Pair p in touching)
                if (!now.Contains(p) && p.a.Live && p.b.Live) events.Add((p, "Exit"));
            touching = now;
            ignored.RemoveWhere(p => !p.a || !p.b);

            foreach (var (p, phase) in events)
            {
                string name = (p.trigger ? "OnTrigger" : "OnCollision") + phase;
                Send(p.a, name, p.trigger ? p.b : (object)Describe(p.a, p.b, phase));
                Send(p.b, name, p.trigger ? p.a : (object)Describe(p.b, p.a, phase));
            }
        }

        static Collision Describe(Collider self, Collider other, string phase)
        {
            var contacts = new ContactPoint[0];
            if (phase != "Exit" && self && other)
            {
                Vector3 c = self.WorldCenter, point = other.Closest(c), n = c - point;
                if (n.sqrMagnitude < 1e-10f) n = c - other.WorldCenter;
                // Unity reports every contact point; this gives one, the other collider's closest
                // point to this collider's center, with a normal pointing back toward that center,
                // or up when no direction can be found.
                contacts = new[] { new ContactPoint { point = point, normal = n.sqrMagnitude < 1e-10f ? Vector3.up : n.normalized, thisCollider = self, otherCollider = other } };
            }
            return new Collision { collider = other, relativeVelocity = Velocity(other) - Velocity(self), contacts = contacts };
        }

        /// <summary>Sends a message to the scripts of the collider's object and of its rigidbody's object.</summary>
        static void Send(Collider self, string name, object arg)
        {
            if (!self) return;
            GameObject own = self.gameObject;
            Rigidbody rb = self.attachedRigidbody;
            foreach (GameObject g in rb && rb.gameObject != own ? new[] { own, rb.gameObject } : new[] { own })
                if (g && g.activeInHierarchy)
                    foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>()) Engine.Message(mb, name, arg);
        }
    }
}
