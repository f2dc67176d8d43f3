// Stand-in for Unity's 2D physics: Collider2D, BoxCollider2D, CircleCollider2D, PolygonCollider2D, Rigidbody2D, HingeJoint2D and Physics2D point queries, with real geometry and no simulation (engine stand-in; see README).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract partial class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        // Whether a world point lies in the shape, under this object's position, rotation and scale (enabled or not, as in Unity).
        public bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return ContainsLocal(new Vector2(local.x, local.y) - offset);
        }

        internal abstract bool ContainsLocal(Vector2 p);
        internal abstract IEnumerable<Vector2> LocalCorners();

        public Bounds bounds
        {
            get
            {
                Vector3[] corners = LocalCorners().Select(c => transform.TransformPoint(c + offset)).ToArray();
                if (corners.Length == 0)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                var lo = new Vector3(corners.Min(c => c.x), corners.Min(c => c.y), corners.Min(c => c.z));
                var hi = new Vector3(corners.Max(c => c.x), corners.Max(c => c.y), corners.Max(c => c.z));
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool ContainsLocal(Vector2 p) { return Mathf.Abs(p.x) <= size.x * 0.5f && Mathf.Abs(p.y) <= size.y * 0.5f; }

        internal override IEnumerable<Vector2> LocalCorners()
        {
            Vector2 h = size * 0.5f;
            return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
        }
    }

    public partial class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        // Unity scales the circle by the larger of the x and y scales: tested in world units from the centre.
        internal override bool ContainsLocal(Vector2 p)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            Vector3 world = transform.rotation * Vector3.Scale(new Vector3(p.x, p.y, 0f), s);
            return world.x * world.x + world.y * world.y <= r * r;
        }

        internal override IEnumerable<Vector2> LocalCorners()
        {
            return new[] { new Vector2(-radius, -radius), new Vector2(radius, -radius), new Vector2(radius, radius), new Vector2(-radius, radius) };
        }
    }

    public partial class PolygonCollider2D : Collider2D
    {
        readonly List<Vector2[]> paths = new List<Vector2[]>
        {
            new[] { new Vector2(0f, 0.5f), new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f) }
        };

        public Vector2[] points { get { return (Vector2[])paths[0].Clone(); } set { paths[0] = (Vector2[])(value ?? new Vector2[0]).Clone(); } }

        public int pathCount
        {
            get { return paths.Count; }
            set
            {
                while (paths.Count < value) paths.Add(new Vector2[0]);
                if (value >= 1 && paths.Count > value) paths.RemoveRange(value, paths.Count - value);
            }
        }

        public Vector2[] GetPath(int index) { return (Vector2[])paths[index].Clone(); }

        public void SetPath(int index, Vector2[] points)
        {
            pathCount = Mathf.Max(pathCount, index + 1);
            paths[index] = (Vector2[])(points ?? new Vector2[0]).Clone();
        }

        public int GetTotalPointCount() { return paths.Sum(p => p.Length); }

        // Even-odd rule over all paths, so a path inside another is a hole, as in Unity.
        internal override bool ContainsLocal(Vector2 p)
        {
            bool inside = false;
            foreach (Vector2[] path in paths)
            {
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                {
                    Vector2 a = path[i], b = path[j];
                    if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                    {
                        inside = !inside;
                    }
                }
            }
            return inside;
        }

        internal override IEnumerable<Vector2> LocalCorners() { return paths.SelectMany(p => p); }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    // No simulation: a body holds what is set.
    public partial class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public void MovePosition(Vector2 p) { position = p; }
    }

    public partial class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>(); } }
    }

    public partial class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor { get; set; }
        public Vector2 connectedAnchor { get; set; }
        public bool autoConfigureConnectedAnchor { get; set; } = true;
    }

    public partial class HingeJoint2D : AnchoredJoint2D
    {
        public bool useLimits { get; set; }
        public bool useMotor { get; set; }
    }

    public partial struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static partial class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;

        // Enabled colliders on active objects whose layer is in the mask and whose shape holds the point, front (lowest z) first.
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return Object.FindObjectsOfType<Collider2D>()
                .Where(c => ((1 << c.gameObject.layer) & layerMask) != 0 && c.OverlapPoint(point))
                .OrderBy(c => c.transform.position.z).ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return OverlapPointAll(point, layerMask).FirstOrDefault();
        }

        // Only the ray's origin is tested (the point query that 2D picking uses); a ray that starts outside every collider hits nothing.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Collider2D c = OverlapPoint(origin, layerMask);
            return c == null ? default : new RaycastHit2D { collider = c, point = origin, distance = 0f };
        }
    }
}
