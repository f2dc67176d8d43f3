/*
 * Turns a requested move target into one the player may reach. A target inside an additive hole is
 * kept as is. A target inside any other hole is moved onto that hole's edge, near where the line
 * from the current position meets it. Any other target snaps to the nav mesh's closest point.
 * GetValidNavMeshPosition is the entry point and stores the matched polygon in the static
 * activePolygon. Point reads that field while FindClosestEdge and IsInCorner walk the polygon's
 * vertices, so Point only works after the field has been set.
 */
using UnityEngine;

namespace AC
{
    public static class ControllerNavigationValidator
    {
        /// <summary>
        /// Polygon whose local points Point indexes; each GetValidNavMeshPosition call sets it, and
        /// clears it to null when the target is in no hole.
        /// </summary>
        private static PolygonCollider2D activePolygon;

        /// <summary>
        /// Result of FindClosestEdge: the hit edge as a start point plus an edge vector, the hit
        /// point, the index of the edge's first vertex, and whether a hit within range was found.
        /// </summary>
        private class ClosestEdge
        {
            public bool HasFoundClosest;
            public Vector2 StartPoint;
            public Vector2 Edge;
            public Vector2 ClosestPoint;
            public int Index;
        }

        public static Vector3 GetValidNavMeshPosition(NavigationMesh navMesh, Vector3 transformPosition, Vector3 targetPosition)
        {
            // Computed before the hole checks, but only returned when the target lies in no hole.
            var closest = navMesh.ClosestPoint(targetPosition).Position;
            // First pass: a target inside a hole carrying an AdditiveHole component is accepted
            // unchanged, before the plain-hole pass can push it to an edge.
            foreach (var polyCollider in navMesh.polygonColliderHoles)
            {
                var isCorrectType = polyCollider != null && polyCollider.GetComponent<AdditiveHole>();
                if (!isCorrectType)
                {
                    continue;
                }

                if (polyCollider != null && polyCollider.OverlapPoint(targetPosition))
                {
                    activePolygon = polyCollider;
                    return targetPosition;
                }
            }

            // The second pass walks every hole again; additive holes that reach here don't contain
            // the target, so only ordinary holes can match.
            foreach (var polyCollider in navMesh.polygonColliderHoles)
            {
                if (polyCollider != null && polyCollider.OverlapPoint(targetPosition))
                {
                    activePolygon = polyCollider;
                    return GetClosestColliderEdgePosition(polyCollider, transformPosition, targetPosition);
                }
            }
            
            activePolygon = null;
            return closest;
        }

        private static Vector2 Point(int index)
        {
            // Wraps the index in both directions: with 5 points, -1 maps to 4 and 5 maps to 0. The
            // points are in the collider's local space.
            return activePolygon.points[(index + activePolygon.points.Length) % activePolygon.points.Length];
        }

        private static Vector3 GetClosestColliderEdgePosition(PolygonCollider2D polygon, Vector3 transformPosition, Vector3 targetPosition)
        {
            activePolygon = polygon;
            var currentPosition = ((Vector2)transformPosition);
            // Direction of travel; its whole infinite line, not just the segment up to the target,
            // is tested against the edges.
            Vector2 toTarget = (Vector2)targetPosition - currentPosition;

            ClosestEdge result = FindClosestEdge(polygon, currentPosition, toTarget);
            if (!result.HasFoundClosest)
            {
                // No edge was hit close enough to the mover, so it stays where it is.
                return transformPosition;
            }

            Vector2 edgeDirection = result.Edge.normalized;
            // Signed cosine of the angle between travel and edge, so the slide follows the edge in
            // whichever sense the move leans.
            float dotProductOfEdgeAndTargetDirection = Vector2.Dot(toTarget.normalized, edgeDirection);

            // Slide along the edge of at most 0.2 units: moving at 60 degrees to the edge gives
            // 0.5 * 0.2 = 0.1 units.
            Vector2 toEdge = edgeDirection * dotProductOfEdgeAndTargetDirection * .2f;
            
            // Avoid the outer corners with a buffer
            if (IsInCorner(result))
            {
                // Clamp example: take an edge 2 long, a hit 0.9 from its middle and a 0.2 slide
                // outward. edgePoint then has length 1.1, 0.1 past the half length, so toEdge
                // shrinks to 0.1 and the result lands on the vertex.
                Vector2 middleOfArea = result.StartPoint + result.Edge / 2;
                Vector2 edgePoint = result.ClosestPoint - middleOfArea + toEdge; // Offset edgePoint so care of toEdge offset
                float magnitudeFromEdge = edgePoint.magnitude - (result.Edge.magnitude / 2);
                if (magnitudeFromEdge > 0)
                {
                    toEdge = Vector2.ClampMagnitude(toEdge, toEdge.magnitude - magnitudeFromEdge);
                }
            }

            // The Vector2 sum widens to a Vector3 with z of 0.
            return result.ClosestPoint + toEdge;
        }

        private static ClosestEdge FindClosestEdge(PolygonCollider2D polygon, Vector2 currentPosition, Vector2 toTarget)
        {
            // Only the collider's position is added to its local points to place the edges in
            // world space.
            Vector2 colliderOffset = ((Vector2)polygon.transform.position);
            ClosestEdge closest = new ClosestEdge();
            float closestSqrMagnitude = float.MaxValue;
            for (var i = 0; i < polygon.points.Length; i++)
            {
                Vector2 start = Point(i) + colliderOffset;
                var pointAfter = Point(i + 1) + colliderOffset;
                Vector2 edge = pointAfter - start;

                // Edges that the travel line misses or runs parallel to are skipped; the hit
                // nearest the mover wins.
                Vector3? intersectionPoint = LineLineIntersection(start, edge, currentPosition, toTarget);
                if (!intersectionPoint.HasValue)
                {
                    continue;
                }

                float newClosestSqrMagnitude = (intersectionPoint.Value.ToVector2() - currentPosition).sqrMagnitude;
                if (newClosestSqrMagnitude < closestSqrMagnitude)
                {
                    closestSqrMagnitude = newClosestSqrMagnitude;
                    closest.StartPoint = start;
                    closest.Edge = edge;
                    closest.ClosestPoint = intersectionPoint.Value;
                    closest.HasFoundClosest = true;
                    closest.Index = i;
                }
            }

            // Hits more than 0.8 units from the mover are discarded; with no hit at all,
            // HasFoundClosest was never set.
            if (Vector2.Distance(closest.ClosestPoint, currentPosition) > .8f)
            {
                closest.HasFoundClosest = false; // This occurs when target is very far away and is outside the nav mesh
            }
            return closest;
        }

        private static bool IsInCorner(ClosestEdge result)
        {
            // True when the hit is nearer the edge's start vertex. The corner tested is then the
            // one at that vertex, with the previous edge; otherwise it is the one at the end
            // vertex, with the next edge.
            bool closestEnd = (result.StartPoint - result.ClosestPoint).sqrMagnitude < (result.StartPoint + result.Edge - result.ClosestPoint).sqrMagnitude;
            Vector2 currentEdgeDirection, pointAfterEdgeDirection;
            if (closestEnd)
            {
                // These directions use local points directly; the collider offset cancels out in
                // the differences.
                currentEdgeDirection = (Point(result.Index) - Point(result.Index - 1)).normalized;
                pointAfterEdgeDirection = result.Edge.normalized;

            }
            else
            {
                currentEdgeDirection = result.Edge.normalized;
                pointAfterEdgeDirection = (Point(result.Index + 2) - Point(result.Index + 1)).normalized;
            }
            // Both inputs have z of 0, so the cross product lies along z and its sign tells which
            // way the outline turns at the shared vertex.
            Vector3 cross = Vector3.Cross(currentEdgeDirection, pointAfterEdgeDirection);
            return cross.z < 0; // To determine if angle is concave or convex
        }

        private static Vector3? LineLineIntersection(Vector3 linePoint1, Vector3 lineVec1, Vector3 linePoint2, Vector3 lineVec2)
        {
            // Vector2 arguments arrive with z of 0, so both lines lie in one plane and
            // planarFactor is zero for them.
            Vector3 lineVec3 = linePoint2 - linePoint1;
            Vector3 crossVec1And2 = Vector3.Cross(lineVec1, lineVec2);
            Vector3 crossVec3And2 = Vector3.Cross(lineVec3, lineVec2);

            float planarFactor = Vector3.Dot(lineVec3, crossVec1And2);

            //is coplanar, and not parallel
            if (Mathf.Abs(planarFactor) < 0.0001f && crossVec1And2.sqrMagnitude > 0.0001f)
            {
                // s is the hit's position along lineVec1: 0 at linePoint1 and 1 at the segment's
                // end. Example: the edge (0,0)+(2,0) against the line through (1,-1) along (0,2)
                // gives crosses (0,0,4) and (0,0,2), so s = 8/16 = 0.5 and the hit is (1,0).
                float s = Vector3.Dot(crossVec3And2, crossVec1And2) / crossVec1And2.sqrMagnitude;
                // Only the first line is bounded; the second extends both ways, so hits behind
                // linePoint2 count too.
                if (s < 0 || s > 1) // outside
                {
                    return null;
                }
                return linePoint1 + (lineVec1 * s);
            }
            return null; // parallel/none
        }

    }
}
