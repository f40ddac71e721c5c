// Stand-in for the Unity engine (2D physics, plain): bodies move by their velocity, circle and box colliders
// report the overlaps that start (OnTriggerEnter2D / OnCollisionEnter2D); no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each Simulate call moves simulated bodies by their velocity, tests every pair of enabled
    /// colliders as circles or rotated boxes, and keeps the pairs that overlap so that only new
    /// pairs get Enter messages. Unlike Unity, bodies pass through each other and no Stay or Exit
    /// message is ever sent.
    /// </summary>
    public class Rigidbody2D : Component
    {
        Vector2 m_Velocity;
        [SerializeField] bool m_Simulated = true;
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        public bool simulated { get => m_Simulated; set => m_Simulated = value; }
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        // The nearest Rigidbody2D on this object or its parents.
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;
        public float radius { get => m_Radius; set => m_Radius = value; }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;
        public Vector2 size { get => m_Size; set => m_Size = value; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    public class Collision2D
    {
        // Seen from one side: collider is the other side's collider.
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
        internal ContactPoint2D[] contacts;
        public int GetContacts(ContactPoint2D[] results)
        {
            int n = Math.Min(results.Length, contacts.Length);
            Array.Copy(contacts, results, n);
            return n;
        }
    }

    public static class Physics2D
    {
        public static bool autoSimulation { get; set; } = true;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() { autoSimulation = true; touching.Clear(); }

        /// <summary>
        /// Unlike Unity, gravity, drag and mass play no part here. A body's position changes only
        /// by velocity times step, and Simulate never changes its velocity.
        /// </summary>
        public static bool Simulate(float step)
        {
            foreach (var rb in Engine.FindAll<Rigidbody2D>().ToArray())
                if (rb.simulated) rb.transform.position += (Vector3)(rb.velocity * step);

            var cols = Live().ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var starts = new List<(Collider2D a, Collider2D b, Vector2 point)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb) continue;
                    if (!Overlap(ShapeOf(a), ShapeOf(b), out var point)) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now.Add(key);
                    if (!touching.Contains(key)) starts.Add((a, b, point));
                }
            touching = now;

            foreach (var (a, b, point) in starts)
            {
                if (!Alive(a) || !Alive(b)) continue; // switched off by an earlier callback
                if (a.isTrigger || b.isTrigger)
                {
                    Deliver(a, "OnTriggerEnter2D", b);
                    Deliver(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    // Both sides get this single point. For two boxes it is the midpoint of their
                    // centres, where Unity reports points on the touching edges.
                    var contact = new[] { new ContactPoint2D { point = point } };
                    Deliver(a, "OnCollisionEnter2D", new Collision2D { collider = b, contacts = contact });
                    Deliver(b, "OnCollisionEnter2D", new Collision2D { collider = a, contacts = contact });
                }
            }
            return true;
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle)
        {
            var box = Box(point, size * 0.5f, angle * Mathf.Deg2Rad);
            return Live().Where(c => Overlap(ShapeOf(c), box, out _)).ToArray();
        }

        static IEnumerable<Collider2D> Live() =>
            Engine.FindAll<Collider2D>().Where(c => c.enabled && (c.attachedRigidbody == null || c.attachedRigidbody.simulated));

        static bool Alive(Collider2D c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        // Messages go to every script on the collider's object (disabled ones too, as in Unity) and on its
        // rigidbody's object when that is another one.
        static void Deliver(Collider2D self, string message, object arg)
        {
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (mb != null && go.activeInHierarchy) Engine.Send(mb, message, arg);
        }

        struct Shape { public bool circle; public Vector2 c, h, ax, ay; public float r; }

        static Shape Box(Vector2 c, Vector2 half, float rad) =>
            new Shape { c = c, h = half, ax = new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)), ay = new Vector2(-Mathf.Sin(rad), Mathf.Cos(rad)) };

        static Shape ShapeOf(Collider2D col)
        {
            var t = col.transform;
            Vector3 s = t.lossyScale;
            Vector2 c = t.TransformPoint(col.offset);
            if (col is CircleCollider2D cc)
                return new Shape { circle = true, c = c, r = cc.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)) };
            var size = col is BoxCollider2D bc ? bc.size : Vector2.zero;
            return Box(c, new Vector2(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y)) * 0.5f, t.rotation.eulerAngles.z * Mathf.Deg2Rad);
        }

        static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        static bool Overlap(Shape a, Shape b, out Vector2 point)
        {
            if (a.circle && b.circle)
            {
                Vector2 d = b.c - a.c;
                point = a.c + d.normalized * a.r;
                return d.magnitude < a.r + b.r;
            }
            if (a.circle || b.circle)
            {
                Shape circle = a.circle ? a : b, box = a.circle ? b : a;
                Vector2 d = circle.c - box.c;
                float x = Mathf.Clamp(Dot(d, box.ax), -box.h.x, box.h.x), y = Mathf.Clamp(Dot(d, box.ay), -box.h.y, box.h.y);
                point = box.c + box.ax * x + box.ay * y;
                return (circle.c - point).sqrMagnitude < circle.r * circle.r;
            }
            point = (a.c + b.c) * 0.5f;
            Vector2 dc = b.c - a.c;
            foreach (var n in new[] { a.ax, a.ay, b.ax, b.ay })
            {
                float ra = a.h.x * Math.Abs(Dot(a.ax, n)) + a.h.y * Math.Abs(Dot(a.ay, n));
                float rb = b.h.x * Math.Abs(Dot(b.ax, n)) + b.h.y * Math.Abs(Dot(b.ay, n));
                if (Math.Abs(Dot(dc, n)) >= ra + rb) return false;
            }
            return true;
        }
    }
}
