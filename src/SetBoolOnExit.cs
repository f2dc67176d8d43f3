/*
 * Animator state behaviour that sets the bool parameter ParameterName to Value each time its state
 * is exited.
 */
using UnityEngine;

public class SetBoolOnExit : SetAnimatorParameter<bool>
{
    //Methods

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool(ParameterName, Value);
    }
}
