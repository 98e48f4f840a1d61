// Stand-in for Unity's 2D physics: colliders whose overlaps with a trigger send OnTriggerEnter2D/Exit2D, bodies moved by their velocity; no solver, nothing pushes back.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public struct LayerMask
    {
        private static readonly string[] names = new string[32];
        static LayerMask() { names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI"; }
        /// <summary>Not Unity API: a project-settings layer name.</summary>
        public static void SetLayerName(int layer, string name) => names[layer] = name;
        public static int NameToLayer(string layerName) => System.Array.IndexOf(names, layerName);
        public static string LayerToName(int layer) => names[layer] ?? "";
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal virtual IList<Vector2> WorldPoints() => new Vector2[0];
        internal virtual bool Closed => true;
        internal virtual float Radius => 0f;
        protected Vector2 World(Vector2 local) => (Vector2)transform.TransformPoint((Vector3)(local + offset));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override IList<Vector2> WorldPoints()
        {
            float x = size.x / 2f, y = size.y / 2f;
            return new[] { World(new Vector2(-x, -y)), World(new Vector2(x, -y)), World(new Vector2(x, y)), World(new Vector2(-x, y)) };
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
        internal override IList<Vector2> WorldPoints() => points.Select(World).ToArray();
        internal override bool Closed => false;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        /// <summary>
        /// Mass is not modelled. This acts like Unity's default force mode on a body of mass 1, but
        /// it changes velocity at once rather than at the next physics step.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;

        internal void Integrate(float dt)
        {
            // Kinematic bodies do not move here, unlike Unity, where a kinematic Rigidbody2D still
            // moves by its velocity.
            if (bodyType != RigidbodyType2D.Dynamic) return;
            velocity += Physics2D.gravity * gravityScale * dt;
            transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0f) transform.Rotate(0f, 0f, angularVelocity * dt);
        }
    }

    public class Rigidbody : Component { }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
    }

    public class AnchoredJoint2D : Joint2D
    {
    }

    /// <summary>
    /// Joints constrain nothing here and connectedBody is only stored, while in Unity a hinge holds
    /// its two bodies together.
    /// </summary>
    public class HingeJoint2D : AnchoredJoint2D
    {
    }

    public static class Physics2D
    {
        private static readonly List<Collider2D> colliders = new List<Collider2D>();
        private static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        private static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2));
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored.Contains((Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2)));

        internal static void Add(Collider2D c) => colliders.Add(c);
        internal static void Reset() { colliders.Clear(); contacts.Clear(); }

        internal static void Simulate(float dt)
        {
            colliders.RemoveAll(c => c.destroyed);
            foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>()) rb.Integrate(dt);
            var live = colliders.Where(c => c.isActiveAndEnabled).ToArray();
            var moving = live.Where(c => c.attachedRigidbody != null).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in moving)
                foreach (var b in live)
                {
                    if (a == b || (b.attachedRigidbody != null && b.attachedRigidbody == a.attachedRigidbody)) continue;
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (b.attachedRigidbody != null && now.Contains((b, a))) continue;
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    if (Touch(a, b)) now.Add((a, b));
                }
            // Only enter and exit messages exist here. There is no OnTriggerStay2D each step and,
            // with no solid contacts, no OnCollisionEnter2D family, both of which Unity sends.
            foreach (var pair in contacts.ToArray())
            {
                if (now.Contains(pair)) continue;
                contacts.Remove(pair);
                if (pair.Item1 && pair.Item2) Send(pair.Item1, pair.Item2, "OnTriggerExit2D");
            }
            foreach (var pair in now)
                if (contacts.Add(pair)) Send(pair.Item1, pair.Item2, "OnTriggerEnter2D");
        }

        private static void Send(Collider2D a, Collider2D b, string message)
        {
            Deliver(a, message, b);
            if (a && b) Deliver(b, message, a);
        }

        private static void Deliver(Collider2D c, string message, object arg)
        {
            if (!c) return;
            var targets = new List<GameObject> { c.gameObject };
            var rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (mb.isActiveAndEnabled) Engine.CallByName(mb, message, arg, false);
        }

        internal static bool Overlaps(Collider2D c, Vector2 p)
        {
            var pts = c.WorldPoints();
            if (c.Closed && pts.Count > 2 && Inside(p, pts)) return true;
            return Distance(p, pts, c.Closed) <= c.Radius;
        }

        private static bool Touch(Collider2D a, Collider2D b)
        {
            var pa = a.WorldPoints(); var pb = b.WorldPoints();
            if (pa.Count == 0 || pb.Count == 0) return false;
            if (pa.Count == 1 && pb.Count == 1) return (pa[0] - pb[0]).magnitude <= a.Radius + b.Radius;
            if (pa.Count == 1) return Overlaps(b, pa[0]) || Distance(pa[0], pb, b.Closed) <= a.Radius + b.Radius;
            if (pb.Count == 1) return Overlaps(a, pb[0]) || Distance(pb[0], pa, a.Closed) <= a.Radius + b.Radius;
            foreach (var (s0, s1) in Segments(pa, a.Closed))
                foreach (var (t0, t1) in Segments(pb, b.Closed))
                    if (Cross(s0, s1, t0, t1)) return true;
            if (a.Closed && pa.Count > 2 && Inside(pb[0], pa)) return true;
            if (b.Closed && pb.Count > 2 && Inside(pa[0], pb)) return true;
            return false;
        }

        private static IEnumerable<(Vector2, Vector2)> Segments(IList<Vector2> pts, bool closed)
        {
            for (int i = 0; i + 1 < pts.Count; i++) yield return (pts[i], pts[i + 1]);
            if (closed && pts.Count > 2) yield return (pts[pts.Count - 1], pts[0]);
        }

        private static float Distance(Vector2 p, IList<Vector2> pts, bool closed)
        {
            if (pts.Count == 1) return (p - pts[0]).magnitude;
            float best = float.MaxValue;
            foreach (var (a, b) in Segments(pts, closed))
            {
                var ab = b - a;
                float t = ab.sqrMagnitude == 0f ? 0f : Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude);
                best = Mathf.Min(best, (p - (a + ab * t)).magnitude);
            }
            return best;
        }

        private static bool Inside(Vector2 p, IList<Vector2> poly)
        {
            bool inside = false;
            for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
                if ((poly[i].y > p.y) != (poly[j].y > p.y) && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                    inside = !inside;
            return inside;
        }

        private static float Orient(Vector2 a, Vector2 b, Vector2 c) => (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);

        private static bool Cross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float d1 = Orient(c, d, a), d2 = Orient(c, d, b), d3 = Orient(a, b, c), d4 = Orient(a, b, d);
            return ((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0));
        }
    }
}
