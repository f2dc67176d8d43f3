/*
 * Base for components that change a Move before ObjectMoveToPoint plays it.
 */
using UnityEngine;

public abstract class MoveVariation : MonoBehaviour
{
    public abstract ObjectMoveToPoint.Move VariateMovement(ObjectMoveToPoint.Move move);
}
