// Stand-in for the Unity engine: Camera with a perspective projection onto the Screen (720 x 1280).
// Nothing is rendered.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        // The first live enabled camera tagged MainCamera, else the first live camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject g in EngineLoop.objects)
                {
                    if (g.destroyed || !g.activeInHierarchy) continue;
                    Camera c = g.GetComponent<Camera>();
                    if (c == null) continue;
                    if (c.enabled && g.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        // Screen pixels from the bottom left; z is the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float f = Screen.height * 0.5f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float z = Math.Abs(p.z) < 1e-6f ? 1e-6f : p.z;
            return new Vector3(Screen.width * 0.5f + p.x * f / z, Screen.height * 0.5f + p.y * f / z, p.z);
        }
    }
}
