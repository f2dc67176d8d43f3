/*
 * Each frame, sets the named Animator bool to whether Character is the one AC reports as currently
 * speaking.
 */
using AC;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class SetAnimatorBoolOnSpeech : MonoBehaviour
{
    public Char Character;
    public string BoolParameterName;

    private Animator animator;

    public void OnEnable()
    {
        animator = GetComponent<Animator>();
    }

    public void Update()
    {
        animator.SetBool(BoolParameterName, Character == KickStarter.dialog.GetSpeakingCharacter());
    }
}
