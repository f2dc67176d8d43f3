/*
 * Sets the named animator bool to Value each time the state is entered.
 */
using UnityEngine;

public class SetBoolOnEnter : SetAnimatorParameter<bool>
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool(ParameterName, Value);
    }
}
