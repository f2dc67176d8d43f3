// Stand-in for Unity's 2D physics: Collider2D, BoxCollider2D, CircleCollider2D, PolygonCollider2D point tests with real geometry, and Rigidbody2D and HingeJoint2D without simulation (engine stand-in; see README).
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract partial class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        // Whether a world point lies in the shape, under this object's position, rotation and scale (enabled or not, as in Unity).
        public bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return ContainsLocal(new Vector2(local.x, local.y) - offset);
        }

        internal abstract bool ContainsLocal(Vector2 p);
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool ContainsLocal(Vector2 p) { return Mathf.Abs(p.x) <= size.x * 0.5f && Mathf.Abs(p.y) <= size.y * 0.5f; }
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
    }

    public partial class PolygonCollider2D : Collider2D
    {
        readonly List<Vector2[]> paths = new List<Vector2[]>
        {
            new[] { new Vector2(0f, 0.5f), new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f) }
        };

        public Vector2[] points { get { return (Vector2[])paths[0].Clone(); } set { paths[0] = (Vector2[])(value ?? new Vector2[0]).Clone(); } }

        public int pathCount { get { return paths.Count; } }

        public Vector2[] GetPath(int index) { return (Vector2[])paths[index].Clone(); }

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
    }

    public partial class Rigidbody2D : Component { }

    public partial class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>(); } }
    }

    public partial class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor { get; set; }
        public Vector2 connectedAnchor { get; set; }
    }

    public partial class HingeJoint2D : AnchoredJoint2D { }
}
