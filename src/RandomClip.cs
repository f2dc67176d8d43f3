/*
 * Writes a random integer from Min to Max, both inclusive, to the ParameterName animator int. It
 * does this on entering the state and again on every update, each time choosing a value different
 * from the last one, so transitions can branch on it.
 */
using UnityEngine;

public class RandomClip : StateMachineBehaviour
{
    [InfoAttribute("Ensure that you have a (ParameterName) int in your animator and the exit transitions waits for it (use AnimatorTool to generate).", true)]
    public string ParameterName = "Random";
    public int Min;
    public int Max;

    private int last;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        this.SetRandom(animator);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        this.SetRandom(animator);
        base.OnStateUpdate(animator, stateInfo, layerIndex);
    }

    private void SetRandom(Animator animator)
    {
        // At least two values are needed, or the reroll below could never end. With fewer, it logs
        // an error and leaves the parameter alone.
        if(this.Max - this.Min < 1)
        {
            Debug.LogError("RandomClip: Only one output available, there must more than one");
            return;
        }

        var random = last;
        // The integer Random.Range excludes its maximum, hence the +1. With Min 0 and Max 1, the
        // value alternates between 0 and 1 on every call.
        do
        {
            random = UnityEngine.Random.Range(Min, Max + 1);
        } while (random == last);

        animator.SetInteger(ParameterName, random);
        last = random;
    }
}
