// Stand-in for the Unity engine: Rigidbody, moved by its velocity (with gravity) on each fixed step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126,
    }

    /// <summary>A body without dynamics: velocity and gravity move it; solid colliders stop it and it slides along them.</summary>
    public class Rigidbody : Component
    {
        Vector3 velocityValue;
        internal Vector3 stepVelocity;
        public Vector3 angularVelocity;
        public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f;
        public bool isKinematic, useGravity = true;
        public RigidbodyConstraints constraints;

        public Vector3 velocity { get { return velocityValue; } set { velocityValue = value; } }
        /// <summary>
        /// This reads and writes the transform directly, so a new position shows at once. In Unity,
        /// setting Rigidbody.position updates the transform only after the next physics step.
        /// </summary>
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float m = mass > 0 ? mass : 1, dt = Time.fixedDeltaTime;
            // The velocity changes at once here. In Unity the force is applied during the next
            // physics step, so velocity read right after AddForce still holds the old value.
            velocity += mode == ForceMode.Force ? force * (dt / m) : mode == ForceMode.Acceleration ? force * dt : mode == ForceMode.Impulse ? force / m : force;
        }

        /// <summary>Pushes away from the explosion (lowered by upwardsModifier), the force falling off linearly to nothing at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
        {
            float dist = (position - explosionPosition).magnitude;
            if (explosionRadius > 0 && dist > explosionRadius) return;
            float f = explosionRadius > 0 ? explosionForce * (1 - dist / explosionRadius) : explosionForce;
            AddForce((position - (explosionPosition - Vector3.up * upwardsModifier)).normalized * f, mode);
        }

        static Vector3 Freeze(Vector3 v, RigidbodyConstraints c, RigidbodyConstraints x, RigidbodyConstraints y, RigidbodyConstraints z) =>
            new Vector3((c & x) != 0 ? 0 : v.x, (c & y) != 0 ? 0 : v.y, (c & z) != 0 ? 0 : v.z);

        internal void Step(float dt)
        {
            stepVelocity = velocityValue;
            if (isKinematic) return;
            Vector3 v = velocityValue;
            if (useGravity) v += Physics.gravity * dt;
            v *= Mathf.Clamp01(1 - drag * dt);
            v = Freeze(v, constraints, RigidbodyConstraints.FreezePositionX, RigidbodyConstraints.FreezePositionY, RigidbodyConstraints.FreezePositionZ);
            Vector3 w = Vector3.ClampMagnitude(angularVelocity * Mathf.Clamp01(1 - angularDrag * dt), maxAngularVelocity);
            angularVelocity = Freeze(w, constraints, RigidbodyConstraints.FreezeRotationX, RigidbodyConstraints.FreezeRotationY, RigidbodyConstraints.FreezeRotationZ);
            stepVelocity = v;

            List<Collider> own = Physics.LiveColliders().Where(c => !c.isTrigger && c.attachedRigidbody == this).ToList();
            var hits = new List<Vector3>();
            Vector3 moved = v * dt;
            if (own.Count > 0)
            {
                Bounds box = own[0].bounds;
                foreach (Collider c in own) box.Encapsulate(c.bounds);
                moved = Physics.Slide(box, moved, o => o.attachedRigidbody != this && !own.Any(c => Physics.Ignored(c, o)), hits);
            }
            transform.position += moved;
            foreach (Vector3 n in hits) { float d = Vector3.Dot(v, n); if (d < 0) v -= n * d; }
            velocityValue = v;
            if (angularVelocity.sqrMagnitude > 1e-12f)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    /// <summary>Only the spin is kept for 2D bodies: angularVelocity (degrees per second) turns them about z.</summary>
    public class Rigidbody2D : Component
    {
        public float angularVelocity;
    }
}
