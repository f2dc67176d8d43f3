/*
 * Clears the named animator trigger each time the state is entered, so a stale trigger cannot
 * fire.
 */
using UnityEngine;

public class ResetTrigger : StateMachineBehaviour
{
    public string TriggerName;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.ResetTrigger(TriggerName);
    }
}
