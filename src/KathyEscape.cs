/*
 * Picks a marker for escape from the player. It first excludes the marker that lies most nearly in
 * the AvoidPoint's direction as seen from the player. It then returns the nearest remaining
 * marker. Both searches skip markers within 1 unit of the player, and both fall back to
 * SafePoints[0] when nothing qualifies. An empty list throws on that first element.
 */
using System.Collections.Generic;
using AC;
using UnityEngine;

public class KathyEscape : MonoBehaviour
{
    public List<Marker> SafePoints;
    public Transform AvoidPoint;

    public GameObject GetEscapePoint()
    {
        Vector3 playerPosition = KickStarter.player.transform.position;
        Marker toAvoid = GetClosestToAvoid(playerPosition);
        Marker safePoint = GetClosestSafePoint(playerPosition, toAvoid);
        return safePoint.gameObject;
    }

    private Marker GetClosestToAvoid(Vector3 playerPosition)
    {
        // The smallest angle between the direction to a marker and the direction to AvoidPoint
        // picks the marker most in line with the thing to avoid.
        Marker avoidPoint = SafePoints[0];
        float closestAngle = float.MaxValue;
        
        foreach (Marker safePoint in SafePoints)
        {
            Vector3 markerPosition = safePoint.transform.position;
            
            float angle = Vector3.Angle(markerPosition - playerPosition, AvoidPoint.position - playerPosition);
            float distance = Vector3.Distance(playerPosition, markerPosition);

            if (angle < closestAngle && distance > 1f)
            {
                avoidPoint = safePoint;
                closestAngle = angle;
            }
        }

        return avoidPoint;
    }

    private Marker GetClosestSafePoint(Vector3 playerPosition, Marker toAvoid)
    {
        // If every other marker is within 1 unit, the result stays SafePoints[0], which can be the
        // avoided marker itself.
        Marker safePoint = SafePoints[0];
        float closestDistance = float.MaxValue;

        foreach (Marker point in SafePoints)
        {
            if (point == toAvoid)
            {
                continue;
            }

            Vector3 markerPosition = point.transform.position;
            float distance = Vector3.Distance(playerPosition, markerPosition);

            if (distance < closestDistance && distance > 1f)
            {
                safePoint = point;
                closestDistance = distance;
            }
        }

        return safePoint;
    }
}
