// Stand-in for the Unity engine: plain physics. A Rigidbody turns like a pole hinged about the z axis at its
// pivot (forces along transform.right and gravity tilt it); box colliders raise OnTriggerEnter/OnTriggerExit.
// No collision response, no linear motion, no raycasts.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static readonly HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        internal static void Step(float dt)
        {
            var bodies = new List<Rigidbody>();
            var boxes = new List<BoxCollider>();
            foreach (GameObject g in EngineLoop.objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                {
                    if (c is Rigidbody rb && !rb.destroyed) bodies.Add(rb);
                    else if (c is BoxCollider box && !box.destroyed && box.enabled) boxes.Add(box);
                }
            }
            foreach (Rigidbody rb in bodies) rb.Integrate(dt);
            Triggers(boxes);
        }

        static void Triggers(List<BoxCollider> boxes)
        {
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    // Two enabled boxes on different objects raise trigger messages here whenever
                    // one of them is a trigger and they overlap. Unity also requires a Rigidbody
                    // on at least one of the two objects.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.bounds.Intersects(b.bounds))
                        now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            foreach (var pair in new List<(BoxCollider, BoxCollider)>(touching))
                if (!now.Contains(pair))
                {
                    touching.Remove(pair);
                    Send(pair.Item1, pair.Item2, "OnTriggerExit");
                    Send(pair.Item2, pair.Item1, "OnTriggerExit");
                }
            foreach (var pair in now)
                if (touching.Add(pair))
                {
                    Send(pair.Item1, pair.Item2, "OnTriggerEnter");
                    Send(pair.Item2, pair.Item1, "OnTriggerEnter");
                }
        }

        // To every MonoBehaviour on `to`'s GameObject, unless that object is gone or inactive.
        static void Send(Collider to, Collider other, string message)
        {
            if (!to.gameObject.activeInHierarchy) return;
            foreach (Component c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) EngineLoop.CallMessage(mb, message, other, true);
        }
    }

    public class Rigidbody : Component
    {
        Vector3 force;
        Vector3 _velocity;

        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;

        // Setting it to zero also stops the turning.
        public Vector3 velocity
        {
            get { return _velocity; }
            set { _velocity = value; if (value == Vector3.zero) angularVelocity = Vector3.zero; }
        }

        public void AddForce(Vector3 f) { force += f; }
        /// <summary>
        /// The mode is ignored and f is added as a plain force. In Unity, Impulse and
        /// VelocityChange apply at once rather than over the step, and Acceleration and
        /// VelocityChange ignore mass.
        /// </summary>
        public void AddForce(Vector3 f, ForceMode mode) { force += f; }

        internal void Integrate(float dt)
        {
            Vector3 f = force;
            force = Vector3.zero;
            if (isKinematic) return;
            Vector3 e = transform.localEulerAngles;
            float theta = (e.z > 180f ? e.z - 360f : e.z) * Mathf.Deg2Rad;
            float alpha = -Vector3.Dot(f, transform.right) / mass + (useGravity ? -Physics.gravity.y * Mathf.Sin(theta) : 0f);
            Vector3 w = angularVelocity;
            w.z = (w.z + alpha * dt) * (1f - angularDrag * dt);
            angularVelocity = w;
            theta += w.z * dt;
            float z = theta * Mathf.Rad2Deg % 360f;
            transform.localEulerAngles = new Vector3(e.x, e.y, z < 0f ? z + 360f : z);
        }
    }
}
