// Stand-in for the Unity engine: Camera, with a real perspective projection from its transform.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        float? fixedAspect;

        /// <summary>Width over height: the screen's unless set.</summary>
        public float aspect { get { return fixedAspect ?? (float)Screen.width / Screen.height; } set { fixedAspect = value; } }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main =>
            Engine.objects.Where(g => g && g.activeInHierarchy && g.tag == "MainCamera")
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);

        /// <summary>x, y from 0 to 1 across the view (bottom left to top right), z the distance along the camera's forward.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float height = 2f * p.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(p.x / (height * aspect) + 0.5f, p.y / height + 0.5f, p.z);
        }
    }
}
