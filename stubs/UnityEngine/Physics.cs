// Stand-in for the Unity engine: physics without dynamics (see the collider and query code).
namespace UnityEngine
{
    public static partial class Physics
    {
        internal static void Simulate(float step) { }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }
}
