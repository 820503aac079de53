// Stand-in for the Unity engine: NavMeshAgent (Unity 5, namespace UnityEngine). No navmesh here: the agent
// walks in a straight line to its destination at its speed, once a frame.
using System;

namespace UnityEngine
{
    public class NavMeshAgent : MonoBehaviour
    {
        Vector3 destinationValue, velocityValue;
        public float speed = 3.5f, acceleration = 8f, angularSpeed = 120f, stoppingDistance;
        public bool isStopped, updateRotation = true;
        public bool hasPath { get; private set; }

        public Vector3 destination { get { return destinationValue; } set { SetDestination(value); } }

        // Unity refuses these calls on a disabled agent and logs why.
        bool Usable(string call)
        {
            if (isActiveAndEnabled) return true;
            Debug.LogError("\"" + call + "\" can only be called on an active agent that has been placed on a NavMesh.");
            return false;
        }

        public bool SetDestination(Vector3 target)
        {
            if (!Usable("SetDestination")) return false;
            destinationValue = target;
            hasPath = true;
            return true;
        }
        public void ResetPath() { if (Usable("ResetPath")) { hasPath = false; velocityValue = Vector3.zero; } }
        public void Stop() { if (Usable("Stop")) { isStopped = true; velocityValue = Vector3.zero; } }
        public void Resume() { if (Usable("Resume")) isStopped = false; }

        void Update()
        {
            float dt = Time.deltaTime;
            Vector3 to = destinationValue - transform.position;
            float dist = to.magnitude;
            if (!hasPath || isStopped || dist <= stoppingDistance || dist < 1e-5f) { velocityValue = Vector3.zero; return; }
            Vector3 dir = to / dist;
            // Speed only ramps toward speed at acceleration per second and is cut to zero on
            // arrival; unlike Unity there is no slowing near the destination (autoBraking) and no
            // avoidance of other agents.
            float s = Mathf.MoveTowards(velocityValue.magnitude, speed, acceleration * dt);
            velocityValue = dir * s;
            transform.position += dir * Math.Min(s * dt, dist);
            Vector3 flat = new Vector3(dir.x, 0, dir.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }
    }
}
