// Stand-in for the Unity engine: box colliders, bodies that slide with no gravity, trigger and
// collision messages, raycasts, and a camera that looks straight down on the table.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>The box is the position ± size / 2, whatever the rotation.</summary>
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Overlaps(Collider other, Vector3 at)
        {
            Vector3 d = at - other.transform.position;
            return Math.Abs(d.x) * 2 < size.x + other.size.x && Math.Abs(d.y) * 2 < size.y + other.size.y && Math.Abs(d.z) * 2 < size.z + other.size.z;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float drag, angularDrag = 0.05f;
        public bool isKinematic;
        internal Vector3 force, torque;

        public void AddForce(Vector3 force) => this.force += force;
        public void AddTorque(float x, float y, float z) => torque += new Vector3(x, y, z);
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.CompareTag("MainCamera"))?.GetComponent<Camera>();

        /// <summary>The screen point (x, y) is the world point (x, z); the ray points down.</summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, transform.position.y, position.y), Vector3.down);
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToList();

        static bool Dynamic(Collider c) => c.rigidbody != null && !c.rigidbody.isKinematic;

        static Vector3 Velocity(Collider c) => c.rigidbody != null ? c.rigidbody.velocity : Vector3.zero;

        /// <summary>The topmost enabled collider in the mask that the ray passes through within the distance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = default;
            foreach (Collider c in Colliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && Enters(ray, c, out float t) && t <= distance && (hitInfo.collider == null || t < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(t), distance = t };
            return hitInfo.collider != null;
        }

        static bool Enters(Ray ray, Collider c, out float near)
        {
            // Because near starts at 0, a box that holds the ray's origin is hit at distance 0,
            // unlike Unity, where a raycast does not detect a collider it starts inside.
            near = 0f;
            float far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float lo = c.transform.position[i] - c.size[i] / 2, hi = c.transform.position[i] + c.size[i] / 2;
                float o = ray.origin[i], d = ray.direction[i];
                if (Math.Abs(d) < 1e-6f)
                {
                    if (o < lo || o > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far;
        }

        /// <summary>
        /// One fixed step: moves the bodies, stops them short of a static collider, and sends the
        /// trigger and collision messages.
        /// </summary>
        internal static void Step()
        {
            float dt = Engine.step;
            List<Collider> colliders = Colliders();
            foreach (Rigidbody body in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.rigidbody).Where(b => b != null && !b.isKinematic).ToList())
            {
                body.velocity = (body.velocity + body.force * dt) * Math.Max(0f, 1f - body.drag * dt);
                body.angularVelocity = (body.angularVelocity + body.torque * dt) * Math.Max(0f, 1f - body.angularDrag * dt);
                body.force = body.torque = Vector3.zero;
                float turn = body.angularVelocity.magnitude * dt * 180f / Mathf.PI;
                if (turn > 0f)
                    body.transform.rotation = Quaternion.AngleAxis(turn, body.angularVelocity) * body.transform.rotation;

                Collider self = body.GetComponent<Collider>();
                Vector3 from = body.transform.position, to = from + body.velocity * dt;
                // Only a static or kinematic solid collider stops a body, and only by zeroing its
                // velocity; two dynamic bodies pass through each other, while Unity's solver would
                // push them apart.
                if (self != null && self.enabled && !self.isTrigger && colliders.Any(c => c.gameObject != body.gameObject && !c.isTrigger && !Dynamic(c) && self.Overlaps(c, to) && !self.Overlaps(c, from)))
                    body.velocity = Vector3.zero;
                else
                    body.transform.position = to;
            }

            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !a.Overlaps(b, a.transform.position))
                        continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (trigger ? a.rigidbody == null && b.rigidbody == null : !Dynamic(a) && !Dynamic(b))
                        continue;
                    now.Add((a, b));
                    bool before = touching.Contains((a, b));
                    if (trigger)
                    {
                        string message = before ? "OnTriggerStay" : "OnTriggerEnter";
                        Engine.Send(a.gameObject, message, b);
                        Engine.Send(b.gameObject, message, a);
                    }
                    else if (!before)
                    {
                        // Only OnCollisionEnter is sent here; Unity also sends OnCollisionStay and
                        // OnCollisionExit.
                        Engine.Send(a.gameObject, "OnCollisionEnter", new Collision { collider = b, relativeVelocity = Velocity(a) - Velocity(b) });
                        Engine.Send(b.gameObject, "OnCollisionEnter", new Collision { collider = a, relativeVelocity = Velocity(b) - Velocity(a) });
                    }
                }
            // A pair that one side left by being deactivated or disabled just drops out.
            foreach ((Collider a, Collider b) in touching.Except(now).ToList())
                if ((a.isTrigger || b.isTrigger) && colliders.Contains(a) && colliders.Contains(b))
                {
                    Engine.Send(a.gameObject, "OnTriggerExit", b);
                    Engine.Send(b.gameObject, "OnTriggerExit", a);
                }
            touching = now;
        }
    }
}
