/*
 * Fires the ParameterName trigger once a random time has passed, with the timer set on entering
 * the sub state machine rather than on each state inside it.
 */
using UnityEngine;

public class LoopStateMachine : LoopState
{
    [InfoAttribute("KNOWN ISSUE: *IF* this is the first state in the animator it won't properly enter state machine. Create a new empty state before it in that case.", true), ReadOnly]
    public string _;

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash, UnityEngine.Animations.AnimatorControllerPlayable controller)
    {
        // If the sub machine is re-entered before the deadline, the running timer is kept instead
        // of starting a new one.
        if (endTime > Time.time)
        {
            return;
        }

        animator.ResetTrigger(ParameterName);
        endTime = Time.time + Random.Range(MinTime, MaxTime);
    }
    /// <summary>
    /// Called for the states inside the sub machine, so the trigger fires from whichever state is
    /// playing once time is up.
    /// </summary>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (endTime < Time.time)
        {
            animator.SetTrigger(ParameterName);
        }
    }
}
