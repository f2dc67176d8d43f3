/*
 * Replaces a move's start scale with a uniform random factor between MinScaling and MaxScaling.
 * With ScaleTimeByStartScale, smaller trees also move more slowly.
 */
using UnityEngine;


public class TreeVariation : MoveVariation
{
    public float MinScaling = 0.1f;
    public float MaxScaling = 1f;

    public override ObjectMoveToPoint.Move VariateMovement(ObjectMoveToPoint.Move move)
    {
        move.StartScale = Vector3.one * Random.Range(MinScaling, MaxScaling);
        return move;
    }
}
