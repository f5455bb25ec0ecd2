// Stand-in for the Unity engine's 2D physics (UnityEngine): circle and axis-aligned box colliders,
// overlap queries by layer mask, trigger messages and rigid bodies moved by forces and torque, with
// no gravity and no contact response. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>
        /// Neither this offset nor the radius and size below follow the transform's scale here,
        /// unlike Unity, where collider shapes and offsets scale with the transform.
        /// </summary>
        internal Vector2 Center => transform.position + transform.rotation * (Vector3)offset;
        internal abstract Vector2 Size { get; }

        public Bounds bounds => new Bounds(Center, Size);

        /// <summary>
        /// How far a point lies outside the shape; 0 inside.
        /// </summary>
        internal abstract float Distance(Vector2 point);

        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Size => new Vector2(radius * 2, radius * 2);
        internal override float Distance(Vector2 point) => Math.Max(0, (point - Center).magnitude - radius);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 Size => size;

        internal override float Distance(Vector2 point)
        {
            Vector2 d = point - Center;
            float dx = Math.Max(0, Math.Abs(d.x) - size.x / 2);
            float dy = Math.Max(0, Math.Abs(d.y) - size.y / 2);
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public float inertia = 1;
        public float linearDamping;
        public float angularDamping = 0.05f;
        public Vector2 linearVelocity;

        /// <summary>
        /// Degrees per second, counterclockwise.
        /// </summary>
        public float angularVelocity;

        [NonSerialized] private Vector2 _force;
        [NonSerialized] private float _torque;

        public void AddForce(Vector2 force) => _force += force;
        public void AddTorque(float torque) => _torque += torque;

        internal void Step(float dt)
        {
            linearVelocity = (linearVelocity + _force * (dt / mass)) * (1 / (1 + dt * linearDamping));
            angularVelocity = (angularVelocity + _torque / inertia * dt * Mathf.Rad2Deg) * (1 / (1 + dt * angularDamping));
            _force = Vector2.zero;
            _torque = 0;
            transform.position += (Vector3)(linearVelocity * dt);
            transform.rotation = Quaternion.Euler(0, 0, transform.eulerAngles.z + angularVelocity * dt);
        }
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Distance(point) <= radius).ToArray();

        private static List<Collider2D> Colliders() => Object.FindObjectsOfType<Collider2D>().Where(c => c.Live).ToList();

        internal static void Reset() => _touching.Clear();

        /// <summary>
        /// Moves the bodies, then sends OnTriggerStay2D to both sides of each overlapping pair with a
        /// trigger, and OnTriggerExit2D once for each pair that stopped overlapping.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
                rb.Step(dt);

            List<Collider2D> colliders = Colliders();
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Unity reports trigger contacts only when at least one side has a
                    // Rigidbody2D; this stub pairs any two live colliders where at least one is a
                    // trigger.
                    if ((a.isTrigger || b.isTrigger) && Paired(a, b) && Overlap(a, b))
                        touching.Add((a, b));
                }
            }
            // No OnTriggerEnter2D is ever sent here, while Unity sends it on the first step of an
            // overlap; a new pair gets OnTriggerStay2D at once.
            foreach ((Collider2D a, Collider2D b) in touching)
            {
                Tell(a, "OnTriggerStay2D", b);
                Tell(b, "OnTriggerStay2D", a);
            }
            foreach ((Collider2D a, Collider2D b) in _touching.Where(p => !touching.Contains(p)))
            {
                Tell(a, "OnTriggerExit2D", b);
                Tell(b, "OnTriggerExit2D", a);
            }
            _touching = touching;
        }

        /// <summary>
        /// Colliders of one object, or under one body, make no pair.
        /// </summary>
        private static bool Paired(Collider2D a, Collider2D b)
        {
            Rigidbody2D body = a.GetComponentInParent<Rigidbody2D>();
            return a.gameObject != b.gameObject && (body == null || body != b.GetComponentInParent<Rigidbody2D>());
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D circle)
                return b.Distance(circle.Center) <= circle.radius;
            if (b is CircleCollider2D other)
                return a.Distance(other.Center) <= other.radius;
            Bounds x = a.bounds, y = b.bounds;
            return x.min.x <= y.max.x && y.min.x <= x.max.x && x.min.y <= y.max.y && y.min.y <= x.max.y;
        }

        private static void Tell(Collider2D to, string message, Collider2D other)
        {
            if (to.destroyed)
                return;
            foreach (MonoBehaviour mb in to.GetComponents<MonoBehaviour>())
                Engine.Send(mb, message, other);
        }
    }
}
