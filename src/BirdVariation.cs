/*
 * Shifts a move sideways, at right angles to its travel direction in the XY plane. The start gets
 * a random offset up to ±StartVariation and the end up to ±EndVariation.
 */
using UnityEngine;

public class BirdVariation : MoveVariation
{
    public float StartVariation;
    public float EndVariation;
    public bool EndVariationBasedOnStartVariation = true;

    public override ObjectMoveToPoint.Move VariateMovement(ObjectMoveToPoint.Move move)
    {
        var dir = (move.EndPosition - move.StartPosition).normalized;
        var normalDir = Vector3.Cross(dir, Vector3.forward);

        var startVariation = normalDir * (StartVariation * UnityEngine.Random.Range(-1f, 1f));

        move.StartPosition += startVariation;
        if (EndVariationBasedOnStartVariation)
        {
            // The end first takes the start's offset, so the path stays parallel to the original
            // before its own offset is added.
            move.EndPosition += startVariation;
        }

        move.EndPosition += normalDir * (EndVariation * UnityEngine.Random.Range(-1f, 1f));
        return move;
    }
}
