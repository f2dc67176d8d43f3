/*
 * When the state is entered, it picks a random duration between MinTime and MaxTime. Once that
 * time has passed, it fires the ParameterName trigger on every update.
 */
using UnityEngine;

public class LoopClip : LoopState
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Clears a trigger left over from the last loop so the new loop does not end at once.
        animator.ResetTrigger(ParameterName);
        endTime = Time.time + Random.Range(MinTime, MaxTime);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (endTime < Time.time)
        {
            animator.SetTrigger(ParameterName);
        }
    }
}
