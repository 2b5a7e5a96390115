// Stand-in for Unity's 2D physics (UnityEngine): dynamic circle bodies under gravity against
// static circles and edges, with bounce, contact and trigger messages. Nothing more.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool simulated = true;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;

        internal float Bounciness => sharedMaterial != null ? sharedMaterial.bounciness : 0;

        /// <summary>Whether a circle touches this collider, and the way and depth to push it out.</summary>
        internal abstract bool Touch(Vector2 center, float radius, Vector2 velocity, out Vector2 normal, out float depth);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));

        internal override bool Touch(Vector2 center, float r, Vector2 velocity, out Vector2 normal, out float depth)
        {
            var offset = center - (Vector2)transform.position;
            normal = offset.magnitude > 0 ? offset.normalized : -velocity.normalized;
            depth = r + WorldRadius - offset.magnitude;
            return depth > -Physics2D.contactOffset;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        internal override bool Touch(Vector2 center, float r, Vector2 velocity, out Vector2 normal, out float depth)
        {
            normal = Vector2.zero;
            depth = float.MinValue;
            for (int i = 0; i + 1 < points.Length; i++)
            {
                Vector2 a = transform.TransformPoint(points[i]), b = transform.TransformPoint(points[i + 1]);
                var ab = b - a;
                float t = Mathf.Clamp01(Vector2.Dot(center - a, ab) / ab.sqrMagnitude);
                var offset = center - (a + ab * t);
                float d = r - offset.magnitude;
                if (d > depth)
                {
                    depth = d;
                    normal = offset.magnitude > 0 ? offset.normalized : -velocity.normalized;
                }
            }
            return depth > -Physics2D.contactOffset;
        }
    }

    public static class Physics2D
    {
        internal const float contactOffset = 0.001f;

        public static Vector2 gravity = new Vector2(0, -9.81f);

        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear()
        {
            contacts.Clear();
            overlaps.Clear();
        }

        /// <summary>
        /// One fixed step. Bodies move in sub-steps of at most half their radius, so none passes
        /// through an edge; dynamic bodies pass through each other.
        /// </summary>
        internal static void Step(float dt)
        {
            bool Live(Component c) => c.gameObject.activeInHierarchy && !Scene.pendingDestroy.Contains(c.gameObject);
            var fixedColliders = Scene.Components<Collider2D>().Where(c => c.enabled && Live(c) && c.GetComponent<Rigidbody2D>() == null).ToList();
            var newContacts = new HashSet<(Collider2D, Collider2D)>();
            var newOverlaps = new HashSet<(Collider2D, Collider2D)>();

            foreach (var body in Scene.Components<Rigidbody2D>().Where(b => b.simulated && Live(b)).ToList())
            {
                var circle = body.GetComponent<CircleCollider2D>();
                body.velocity += gravity * body.gravityScale * dt;
                float r = circle.WorldRadius;
                int steps = Mathf.Max(1, Mathf.CeilToInt(body.velocity.magnitude * dt / (r * 0.5f)));
                var p = body.position;
                for (int i = 0; i < steps; i++)
                {
                    p += body.velocity * (dt / steps);
                    foreach (var other in fixedColliders)
                    {
                        if (!other.Touch(p, r, body.velocity, out var normal, out var depth)) continue;
                        if (other.isTrigger)
                        {
                            if (depth > 0) newOverlaps.Add((circle, other));
                            continue;
                        }
                        newContacts.Add((circle, other));
                        p += normal * Mathf.Max(depth, 0);
                        float along = Vector2.Dot(body.velocity, normal);
                        if (along < 0)
                        {
                            body.velocity -= normal * (along * (1 + Mathf.Max(circle.Bounciness, other.Bounciness)));
                        }
                    }
                }
                body.position = p;
            }

            var entered = newContacts.Except(contacts).ToList();
            var triggered = newOverlaps.Except(overlaps).ToList();
            contacts = newContacts;
            overlaps = newOverlaps;
            foreach (var (a, b) in entered)
            {
                Send(a, "OnCollisionEnter2D", new Collision2D { collider = b });
                Send(b, "OnCollisionEnter2D", new Collision2D { collider = a });
            }
            foreach (var (a, b) in triggered)
            {
                Send(a, "OnTriggerEnter2D", b);
                Send(b, "OnTriggerEnter2D", a);
            }
        }

        static void Send(Collider2D to, string message, object arg)
        {
            foreach (var mb in to.GetComponents<MonoBehaviour>().Where(mb => mb.live)) mb.Send(message, arg);
        }
    }
}
