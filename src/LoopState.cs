/*
 * Shared settings for animator behaviours that fire a trigger after a random time between MinTime
 * and MaxTime.
 */
using UnityEngine;

public abstract class LoopState : StateMachineBehaviour
{
    [InfoAttribute("Ensure that you have a (ParameterName) trigger in your animator and the exit transition waits for it.", true)]
    public string ParameterName = "LoopFinished";
    public float MinTime;
    public float MaxTime;

    /// <summary>
    /// An absolute deadline in Time.time seconds.
    /// </summary>
    protected float endTime;
}
