// Stand-in for Adventure Creator's navigation: NavigationMesh (a walkable polygon with holes), Paths, Marker and AC_Trigger (AC stand-in; see README).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AC
{
    // A point found on a navigation mesh.
    public partial struct NavMeshPoint
    {
        public Vector3 Position;
        public NavMeshPoint(Vector3 position) { Position = position; }
    }

    // The walkable area is the PolygonCollider2D of its object (all its paths); each hole is a PolygonCollider2D cut out of it.
    public partial class NavigationMesh : MonoBehaviour
    {
        internal static NavigationMesh active;
        public List<PolygonCollider2D> polygonColliderHoles = new List<PolygonCollider2D>();

        static NavigationMesh()
        {
            Engine.Resetting += () => active = null;
        }

        void OnEnable() { if (active == null) active = this; }
        void OnDisable() { if (active == this) active = null; }

        PolygonCollider2D Area { get { return GetComponent<PolygonCollider2D>(); } }

        public void AddHole(PolygonCollider2D hole)
        {
            if (hole != null && !polygonColliderHoles.Contains(hole))
            {
                polygonColliderHoles.Add(hole);
                RaiseHolesChanged();
            }
        }

        public void RemoveHole(PolygonCollider2D hole)
        {
            if (polygonColliderHoles.Remove(hole))
            {
                RaiseHolesChanged();
            }
        }

        void RaiseHolesChanged()
        {
            if (KickStarter.eventManager != null)
            {
                KickStarter.eventManager.Call_OnNavMeshHolesChanged(this);
            }
        }

        // Walkable: inside a hole marked AdditiveHole (an added area), or inside the area (or no area given) and outside every other hole.
        public bool IsWalkable(Vector2 point)
        {
            IEnumerable<PolygonCollider2D> holes = polygonColliderHoles.Where(h => h != null && h.enabled);
            if (holes.Any(h => h.GetComponent<AdditiveHole>() != null && h.OverlapPoint(point)))
            {
                return true;
            }
            PolygonCollider2D area = Area;
            if (area != null && !area.OverlapPoint(point))
            {
                return false;
            }
            return !holes.Any(h => h.GetComponent<AdditiveHole>() == null && h.OverlapPoint(point));
        }

        IEnumerable<Vector2[]> WorldPolygons()
        {
            PolygonCollider2D area = Area;
            IEnumerable<PolygonCollider2D> all = polygonColliderHoles.Where(h => h != null);
            if (area != null)
            {
                all = new[] { area }.Concat(all);
            }
            foreach (PolygonCollider2D p in all)
            {
                for (int i = 0; i < p.pathCount; i++)
                {
                    yield return p.GetPath(i).Select(v => (Vector2)p.transform.TransformPoint(v + p.offset)).ToArray();
                }
            }
        }

        static Vector2 ClosestOnSegment(Vector2 a, Vector2 b, Vector2 p)
        {
            Vector2 ab = b - a;
            float len = ab.sqrMagnitude;
            float t = len > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / len) : 0f;
            return a + ab * t;
        }

        // The point itself when walkable, else the nearest walkable point on the edges of the area and holes (nudged inside).
        public NavMeshPoint ClosestPoint(Vector3 point)
        {
            Vector2 p = point;
            if (IsWalkable(p))
            {
                return new NavMeshPoint(point);
            }
            Vector2 best = p;
            float bestDist = float.MaxValue;
            foreach (Vector2[] poly in WorldPolygons())
            {
                for (int i = 0; i < poly.Length; i++)
                {
                    Vector2 c = ClosestOnSegment(poly[i], poly[(i + 1) % poly.Length], p);
                    Vector2 dir = c - p;
                    Vector2 nudged = dir.sqrMagnitude > 0f ? c + dir.normalized * 0.001f : c;
                    Vector2 candidate = IsWalkable(nudged) ? nudged : c;
                    float d = (candidate - p).sqrMagnitude;
                    if (d < bestDist && (IsWalkable(candidate) || IsWalkable(c)))
                    {
                        bestDist = d;
                        best = candidate;
                    }
                }
            }
            return new NavMeshPoint(new Vector3(best.x, best.y, point.z));
        }

        // Where a character would stand for the hotspot: the walkable point closest to its walk-to marker, or else to the hotspot.
        public Vector2 GetClosestNavMeshPointToTarget(Hotspot hotspot, Vector2 origin)
        {
            if (hotspot == null)
            {
                return ClosestPoint(origin).Position;
            }
            Vector3 target = hotspot.walkToMarker != null ? hotspot.walkToMarker.transform.position : hotspot.transform.position;
            return ClosestPoint(target).Position;
        }

        bool SegmentWalkable(Vector2 a, Vector2 b)
        {
            int steps = Mathf.Max(2, (int)System.Math.Ceiling((b - a).magnitude / 0.05f));
            for (int i = 1; i < steps; i++)
            {
                if (!IsWalkable(Vector2.Lerp(a, b, (float)i / steps)))
                {
                    return false;
                }
            }
            return true;
        }

        // The points from start to end around the holes (shortest over the polygons' corners); the end is moved onto the mesh first.
        public Vector3[] GetPointsArray(Vector3 start, Vector3 end)
        {
            Vector2 s = start, e = ClosestPoint(end).Position;
            if (SegmentWalkable(s, e))
            {
                return new[] { new Vector3(e.x, e.y, end.z) };
            }
            List<Vector2> nodes = new List<Vector2> { s };
            foreach (Vector2[] poly in WorldPolygons())
            {
                Vector2 centre = poly.Aggregate(Vector2.zero, (a, v) => a + v) / Mathf.Max(1, poly.Length);
                foreach (Vector2 v in poly)
                {
                    foreach (Vector2 n in new[] { v + (v - centre).normalized * 0.01f, v - (v - centre).normalized * 0.01f })
                    {
                        if (IsWalkable(n))
                        {
                            nodes.Add(n);
                        }
                    }
                }
            }
            nodes.Add(e);
            int count = nodes.Count;
            float[] dist = Enumerable.Repeat(float.MaxValue, count).ToArray();
            int[] prev = Enumerable.Repeat(-1, count).ToArray();
            bool[] done = new bool[count];
            dist[0] = 0f;
            for (int k = 0; k < count; k++)
            {
                int u = -1;
                for (int i = 0; i < count; i++)
                {
                    if (!done[i] && dist[i] < float.MaxValue && (u < 0 || dist[i] < dist[u])) u = i;
                }
                if (u < 0 || u == count - 1) break;
                done[u] = true;
                for (int v = 0; v < count; v++)
                {
                    if (done[v]) continue;
                    float d = dist[u] + (nodes[v] - nodes[u]).magnitude;
                    if (d < dist[v] && SegmentWalkable(nodes[u], nodes[v]))
                    {
                        dist[v] = d;
                        prev[v] = u;
                    }
                }
            }
            if (prev[count - 1] < 0)
            {
                return new[] { new Vector3(e.x, e.y, end.z) };
            }
            List<Vector3> path = new List<Vector3>();
            for (int i = count - 1; i > 0; i = prev[i])
            {
                path.Insert(0, new Vector3(nodes[i].x, nodes[i].y, end.z));
            }
            return path.ToArray();
        }
    }

    // A set of points a character moves along.
    public partial class Paths : MonoBehaviour
    {
        public List<Vector3> nodes = new List<Vector3>();
    }

    // A place in the scene: its transform.
    public partial class Marker : MonoBehaviour { }

    // Raises OnRunTrigger when a detected object's position enters (triggerType 0), stays in (1) or leaves (2) its Collider2D.
    public partial class AC_Trigger : MonoBehaviour
    {
        public int triggerType;
        public TriggerDetects detects = TriggerDetects.Player;
        public bool autoAddCharacters;
        public List<GameObject> obsToDetect = new List<GameObject>();
        public List<bool> lastFrameWithins = new List<bool>();
        bool playerWasWithin;
        GameObject lastPlayer;

        /// <summary>
        /// Inside means the object's pivot lies in the Collider2D, polled each frame with
        /// OverlapPoint. Adventure Creator's trigger reacts to physics trigger contacts, so any
        /// overlap with the object's own collider counts.
        /// </summary>
        bool IsWithin(GameObject go)
        {
            Collider2D col = GetComponent<Collider2D>();
            return col != null && col.enabled && go != null && go.activeInHierarchy && col.OverlapPoint(go.transform.position);
        }

        /// <summary>
        /// Only the OnRunTrigger event is raised here. Adventure Creator's AC_Trigger is itself an
        /// ActionList and also runs its own actions when it fires.
        /// </summary>
        void Check(GameObject go, bool within, bool wasWithin)
        {
            bool fire = (triggerType == 0 && within && !wasWithin) || (triggerType == 1 && within) || (triggerType == 2 && !within && wasWithin);
            if (fire && KickStarter.eventManager != null)
            {
                KickStarter.eventManager.Call_OnRunTrigger(this, go);
            }
        }

        // The player (when detecting the player) and each object of obsToDetect, each checked against where it was last frame.
        void Update()
        {
            GameObject playerObject = null;
            if (detects == TriggerDetects.Player)
            {
                Player player = KickStarter.player;
                playerObject = player != null ? player.gameObject : null;
                if (playerObject != lastPlayer)
                {
                    lastPlayer = playerObject;
                    playerWasWithin = false;
                }
                if (playerObject != null && !obsToDetect.Contains(playerObject))
                {
                    bool within = IsWithin(playerObject);
                    Check(playerObject, within, playerWasWithin);
                    playerWasWithin = within;
                }
            }
            while (lastFrameWithins.Count < obsToDetect.Count)
            {
                lastFrameWithins.Add(false);
            }
            for (int i = 0; i < obsToDetect.Count; i++)
            {
                GameObject go = obsToDetect[i];
                if (go == null) continue;
                bool within = IsWithin(go);
                Check(go, within, lastFrameWithins[i]);
                lastFrameWithins[i] = within;
            }
        }
    }
}
