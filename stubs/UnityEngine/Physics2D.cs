// Stand-in for Unity's 2D physics: colliders (box, circle, capsule, polygon with holes), Rigidbody2D with
// gravity, a simple overlap test after each frame that sends OnTriggerEnter2D/Stay2D/Exit2D (a pair needs a
// trigger and a Rigidbody2D, as in Unity), and RaycastAll by layer mask.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        [SerializeField] float m_GravityScale = 1f;
        [SerializeField] RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] bool m_Simulated = true;
        [SerializeField] float m_Mass = 1f;

        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
        public RigidbodyType2D bodyType { get => m_BodyType; set => m_BodyType = value; }
        public bool isKinematic { get => m_BodyType == RigidbodyType2D.Kinematic; set => m_BodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public bool simulated { get => m_Simulated; set => m_Simulated = value; }
        public float mass { get => m_Mass; set => m_Mass = value; }
        public Vector2 velocity { get; set; }
        public Vector2 linearVelocity { get => velocity; set => velocity = value; }
        public float angularVelocity { get; set; }
        public Vector2 position => transform.position;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
            => velocity += mode == ForceMode2D.Impulse ? force / Mathf.Max(m_Mass, 0.0001f) : force * Time.deltaTime / Mathf.Max(m_Mass, 0.0001f);

        /// <summary>
        /// The position is set at once, while Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 p) => transform.position = new Vector3(p.x, p.y, transform.position.z);

        /// <summary>
        /// Unity also moves Kinematic bodies by their velocity, and it resolves collisions. Here
        /// only Dynamic bodies move, by Euler steps with no collision response, and angularVelocity
        /// never turns the body.
        /// </summary>
        internal void Simulate(float dt)
        {
            if (!m_Simulated || m_BodyType != RigidbodyType2D.Dynamic || dt <= 0f)
                return;
            velocity += Physics2D.gravity * m_GravityScale * dt;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal Vector2 Center => transform.TransformPoint(m_Offset);

        internal Vector2 Scale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        /// <summary>Half extents of the shape's axis-aligned box in world units.</summary>
        internal abstract Vector2 Extents { get; }

        public Bounds bounds => new Bounds(Center, Extents * 2f);

        /// <summary>
        /// An axis-aligned box around Center: rotation is ignored, unlike Unity.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 point)
        {
            Vector2 d = point - Center;
            Vector2 e = Extents;
            return Mathf.Abs(d.x) <= e.x && Mathf.Abs(d.y) <= e.y;
        }

        internal virtual bool Overlaps(Collider2D other)
        {
            if (other is PolygonCollider2D || other is CircleCollider2D)
                return other.Overlaps(this);
            return bounds.Intersects(other.bounds);
        }

        internal IEnumerable<Vector2> SamplePoints()
        {
            Vector2 c = Center, e = Extents;
            yield return c;
            yield return c + new Vector2(-e.x, -e.y);
            yield return c + new Vector2(e.x, -e.y);
            yield return c + new Vector2(-e.x, e.y);
            yield return c + new Vector2(e.x, e.y);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;
        public Vector2 size { get => m_Size; set => m_Size = value; }
        /// <summary>
        /// The value is stored but does not widen Extents, unlike Unity.
        /// </summary>
        public float edgeRadius { get; set; }
        internal override Vector2 Extents => Vector2.Scale(m_Size, Scale) * 0.5f;
    }

    public enum CapsuleDirection2D { Vertical, Horizontal }

    /// <summary>
    /// Treated as its full axis-aligned box with square ends, while Unity rounds the ends along
    /// direction.
    /// </summary>
    public class CapsuleCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;
        public Vector2 size { get => m_Size; set => m_Size = value; }
        public CapsuleDirection2D direction { get; set; }
        internal override Vector2 Extents => Vector2.Scale(m_Size, Scale) * 0.5f;
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;
        public float radius { get => m_Radius; set => m_Radius = value; }
        float WorldRadius => m_Radius * Mathf.Max(Scale.x, Scale.y);
        internal override Vector2 Extents => new Vector2(WorldRadius, WorldRadius);

        public override bool OverlapPoint(Vector2 point) => (point - Center).sqrMagnitude <= WorldRadius * WorldRadius;

        internal override bool Overlaps(Collider2D other)
        {
            if (other is PolygonCollider2D)
                return other.Overlaps(this);
            if (other is CircleCollider2D c)
                return (c.Center - Center).magnitude <= c.WorldRadius + WorldRadius;
            Vector2 oc = other.Center, e = other.Extents;
            var closest = new Vector2(Mathf.Clamp(Center.x, oc.x - e.x, oc.x + e.x), Mathf.Clamp(Center.y, oc.y - e.y, oc.y + e.y));
            return (closest - Center).sqrMagnitude <= WorldRadius * WorldRadius;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] List<Vector2Path> m_Paths = new List<Vector2Path> { new Vector2Path() };

        [Serializable]
        public class Vector2Path
        {
            public Vector2[] points = Array.Empty<Vector2>();
        }

        public int pathCount
        {
            get => m_Paths.Count;
            set
            {
                while (m_Paths.Count < value)
                    m_Paths.Add(new Vector2Path());
                if (m_Paths.Count > value)
                    m_Paths.RemoveRange(value, m_Paths.Count - value);
            }
        }

        public Vector2[] points
        {
            get => GetPath(0);
            set => SetPath(0, value);
        }

        public Vector2[] GetPath(int index) => (Vector2[])m_Paths[index].points.Clone();

        public void SetPath(int index, Vector2[] points)
        {
            pathCount = Math.Max(pathCount, index + 1);
            m_Paths[index].points = (Vector2[])points.Clone();
        }

        Vector2 ToWorld(Vector2 p) => transform.TransformPoint(p + offset);

        internal override Vector2 Extents
        {
            get
            {
                var all = m_Paths.SelectMany(p => p.points).Select(ToWorld).ToArray();
                if (all.Length == 0)
                    return Vector2.zero;
                Vector2 c = Center;
                return new Vector2(all.Max(p => Mathf.Abs(p.x - c.x)), all.Max(p => Mathf.Abs(p.y - c.y)));
            }
        }

        /// <summary>Even-odd rule over every path, so an inner path cuts a hole.</summary>
        public override bool OverlapPoint(Vector2 point)
        {
            bool inside = false;
            foreach (Vector2Path path in m_Paths)
            {
                Vector2[] pts = path.points.Select(ToWorld).ToArray();
                for (int i = 0, j = pts.Length - 1; i < pts.Length; j = i++)
                    if ((pts[i].y > point.y) != (pts[j].y > point.y) &&
                        point.x < (pts[j].x - pts[i].x) * (point.y - pts[i].y) / (pts[j].y - pts[i].y) + pts[i].x)
                        inside = !inside;
            }
            return inside;
        }

        /// <summary>
        /// Only the other collider's centre and four corners are tested, so a crossing that misses
        /// those five points goes unreported; Unity tests the shapes exactly.
        /// </summary>
        internal override bool Overlaps(Collider2D other) => other.SamplePoints().Any(OverlapPoint);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>Layer names are the project's settings; the host adds its own (StandIn: LayerMask.AddLayer).</summary>
        public static int NameToLayer(string layerName) => names.IndexOf(layerName);

        public static string LayerToName(int layer) => layer >= 0 && layer < names.Count ? names[layer] : "";

        public static int GetMask(params string[] layerNames)
            => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | (1 << l));

        /// <summary>Host: defines a user layer (from 8 up) and returns its index.</summary>
        public static int AddLayer(string layerName)
        {
            int existing = names.IndexOf(layerName);
            if (existing >= 0)
                return existing;
            while (names.Count < 8)
                names.Add("");
            names.Add(layerName);
            return names.Count - 1;
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> ActiveColliders()
            => Engine.FindObjects(typeof(Collider2D), false).Cast<Collider2D>().Where(c => c.enabled);

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            if (float.IsInfinity(distance))
                distance = 100000f;
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in ActiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                // The ray is tested at 65 evenly spaced points rather than traced exactly as in
                // Unity. A collider thinner than distance/64 can be missed, and the hit point is
                // the sample point, not the surface. For example, distance 64 gives 1-unit steps.
                const int samples = 64;
                for (int i = 0; i <= samples; i++)
                {
                    float d = distance * i / samples;
                    Vector2 p = origin + dir * d;
                    if (c.OverlapPoint(p))
                    {
                        hits.Add(new RaycastHit2D { collider = c, point = p, distance = d });
                        break;
                    }
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
            => RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = -5)
            => ActiveColliders().FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(point));

        /// <summary>One physics step of the player loop: gravity on dynamic bodies, then the trigger messages.</summary>
        internal static void UpdateTriggers()
        {
            // Unity steps physics with the fixed timestep. Here bodies advance by the frame's
            // deltaTime.
            foreach (Rigidbody2D body in Engine.FindObjects(typeof(Rigidbody2D), false).Cast<Rigidbody2D>().ToArray())
                body.Simulate(Time.deltaTime);

            Collider2D[] colliders = ActiveColliders().ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger)
                        continue;
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb))
                        continue;
                    if (a.Overlaps(b))
                        now.Add((a, b));
                }

            // Only trigger messages are sent. Two solid colliders never get
            // OnCollisionEnter2D/Stay2D/Exit2D here, unlike Unity.
            foreach (var (a, b) in now)
                Send(a, b, contacts.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var (a, b) in contacts)
                if (!now.Contains((a, b)) && a && b)
                    Send(a, b, "OnTriggerExit2D");
            contacts = now;
        }

        /// <summary>
        /// Messages reach only the MonoBehaviours on each collider's own GameObject. Unity also
        /// sends them to the GameObject of the attached Rigidbody2D when that is a different
        /// object.
        /// </summary>
        static void Send(Collider2D a, Collider2D b, string message)
        {
            if (a && b)
                foreach (MonoBehaviour mb in a.gameObject.GetComponents<MonoBehaviour>())
                    if (mb.gameObject.activeInHierarchy && b)
                        Messages.Call(mb, message, new object[] { b });
            if (a && b)
                foreach (MonoBehaviour mb in b.gameObject.GetComponents<MonoBehaviour>())
                    if (mb.gameObject.activeInHierarchy && a)
                        Messages.Call(mb, message, new object[] { a });
        }

        internal static void Reset() => contacts.Clear();
    }
}
