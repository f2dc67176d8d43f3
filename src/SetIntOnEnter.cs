/*
 * Animator state behaviour that sets the integer parameter ParameterName to Value each time its
 * state is entered.
 */
using UnityEngine;

public class SetIntOnEnter : SetAnimatorParameter<int>
{
    //Methods  

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger(ParameterName, Value);
    }
}
