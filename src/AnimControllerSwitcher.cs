/*
 * Swaps the Animator's controller for the one set in the inspector and can put back the controller
 * it replaced. When a SpriteAnim is found, its default controller is changed to match.
 */
using UnityEngine;
using PowerTools;

public class AnimControllerSwitcher : MonoBehaviour
{
    public RuntimeAnimatorController controller;
    public bool RetrieveInParent;

    private RuntimeAnimatorController originalController;
    private Animator animator;
    private SpriteAnim spriteAnim;

    void Awake()
    {
        // With RetrieveInParent set, both components are looked up on this object or its parents.
        // SpriteAnim may be missing, which is why the calls below use ?.
        if (this.RetrieveInParent)
        {
            animator = this.GetComponentInParent<Animator>();
            spriteAnim = this.GetComponentInParent<SpriteAnim>();
            return;
        }
        animator = this.GetComponent<Animator>();
        spriteAnim = this.GetComponent<SpriteAnim>();
    }

    public void SwitchController()
    {
        // Each switch overwrites the saved controller, so revert restores whatever was active at
        // the most recent switch; call the two in pairs.
        originalController = animator.runtimeAnimatorController;
        animator.runtimeAnimatorController = controller;
        spriteAnim?.SetDefaultAnimController(controller);
    }

    public void RevertToOriginalController()
    {
        animator.runtimeAnimatorController = originalController;
        spriteAnim?.SetDefaultAnimController(originalController);
    }
}
