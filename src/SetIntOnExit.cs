/*
 * Animator state behaviour that sets the integer parameter ParameterName to Value each time its
 * state is exited.
 */
using UnityEngine;

public class SetIntOnExit : SetAnimatorParameter<int>
{
    //Methods

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger(ParameterName, Value);
    }
}
