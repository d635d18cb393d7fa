// Stand-in for the Unity engine, not the engine itself: bodies, hinges and box colliders with a
// plain physics step, and the raycast that the scripts in src/ call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public float drag;
        public float mass = 1;

        public void AddForce(Vector3 force) => velocity += force * Time.deltaTime / mass;

        public void AddRelativeForce(Vector3 force) => AddForce(transform.rotation * force);

        // A hinged body follows its connected body, keeping the offset it had; others move by
        // their velocity.
        internal void Move(float dt)
        {
            HingeJoint hinge = GetComponent<HingeJoint>();
            // A hinge with no connected body leaves the body free here, whereas Unity pins it to a
            // fixed point in the world.
            if (hinge != null && hinge.connectedBody)
            {
                if (hinge.heldTo != hinge.connectedBody)
                {
                    hinge.heldTo = hinge.connectedBody;
                    hinge.offset = transform.position - hinge.connectedBody.transform.position;
                }
                Vector3 to = hinge.connectedBody.transform.position + hinge.offset;
                velocity = (to - transform.position) / dt;
                transform.position = to;
                return;
            }
            if (useGravity) velocity += new Vector3(0, -9.81f, 0) * dt;
            velocity *= Math.Max(0, 1 - drag * dt);
            transform.position += velocity * dt;
        }
    }

    public class HingeJoint : Component
    {
        public Rigidbody connectedBody;
        internal Rigidbody heldTo;
        internal Vector3 offset;
    }

    // A box of the transform's localScale around its position.
    public class Collider : Component
    {
        public bool isTrigger;

        internal float Low(int i) => transform.position[i] - Math.Abs(transform.localScale[i]) / 2;
        internal float High(int i) => transform.position[i] + Math.Abs(transform.localScale[i]) / 2;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public ContactPoint[] contacts;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public class RaycastHit
    {
        public Transform transform;
        public Vector3 point;
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider a, Collider b)
        {
            ignored.Add((a, b));
            ignored.Add((b, a));
        }

        static List<T> Live<T>() => Loop.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();

        // Bodies move; a body under another body is carried by it, with its velocity. Boxes that
        // overlap then send their messages to the scripts on each side's own object.
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Live<Rigidbody>().Where(b => !Carried(b.transform.parent)))
            {
                body.Move(dt);
                foreach (Rigidbody part in body.GetComponentsInChildren<Rigidbody>()) part.velocity = body.velocity;
            }
            List<Collider> boxes = Live<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    Collider a = boxes[i], b = boxes[j];
                    // Unity sends these messages only when at least one side has a Rigidbody and
                    // also sends stay and exit messages for triggers; here any two overlapping
                    // boxes meet, and only enter messages come from triggers.
                    if (ignored.Contains((a, b)) || !Enumerable.Range(0, 3).All(k => a.Low(k) < b.High(k) && b.Low(k) < a.High(k))) continue;
                    now.Add((a, b));
                    bool first = !touching.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (first) Meet(a, b, "OnTriggerEnter", b, a);
                        continue;
                    }
                    // Solid boxes only exchange messages here, whereas Unity would also push the
                    // bodies apart.
                    Vector3 point = new Vector3(Middle(a, b, 0), Middle(a, b, 1), Middle(a, b, 2));
                    Collision ab = new Collision { gameObject = b.gameObject, contacts = new[] { new ContactPoint { point = point } } };
                    Collision ba = new Collision { gameObject = a.gameObject, contacts = ab.contacts };
                    if (first) Meet(a, b, "OnCollisionEnter", ab, ba);
                    Meet(a, b, "OnCollisionStay", ab, ba);
                }
            touching = now;
        }

        static bool Carried(Transform t) => t != null && (t.GetComponent<Rigidbody>() != null || Carried(t.parent));

        static float Middle(Collider a, Collider b, int i) => (Math.Max(a.Low(i), b.Low(i)) + Math.Min(a.High(i), b.High(i))) / 2;

        static void Meet(Collider a, Collider b, string message, object toA, object toB)
        {
            foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Loop.Send(m, message, toA);
            foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Loop.Send(m, message, toB);
        }

        // The nearest box that the ray meets.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = null;
            float nearest = float.MaxValue;
            foreach (Collider box in Live<Collider>())
            {
                // Because enter starts at 0, a box that holds the origin is hit at distance 0
                // here, whereas Unity's raycast does not detect colliders the ray starts inside.
                float enter = 0, leave = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (d == 0)
                    {
                        if (o < box.Low(i) || o > box.High(i)) leave = -1;
                        continue;
                    }
                    float t1 = (box.Low(i) - o) / d, t2 = (box.High(i) - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    leave = Math.Min(leave, Math.Max(t1, t2));
                }
                if (enter <= leave && enter < nearest)
                {
                    nearest = enter;
                    hitInfo = new RaycastHit { transform = box.transform, point = ray.origin + ray.direction * enter };
                }
            }
            return hitInfo != null;
        }
    }
}
