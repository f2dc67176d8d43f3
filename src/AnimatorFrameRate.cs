/*
 * Steps the sibling Animator by hand at a fixed frame rate. Awake turns off automatic animation
 * and creates a FrameLockedTime clock. Each LateUpdate advances the animator only when that clock
 * reports a new frame, and can also pass the clock's time to the material's _ExternalTime.
 */
using UnityEngine;

public class AnimatorFrameRate : MonoBehaviour
{
    //Variables
    public int FrameRate = 10;
    public bool SetShaderTime;

    Animator animator;
    SpriteRenderer spriteRenderer;
    FrameLockedTime frameTime;

    static readonly int ExternalTime = Shader.PropertyToID("_ExternalTime");

    Material material;

    //Methods

    public void Awake()
    {
        animator = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        // Reading material gives this renderer its own material instance, which OnDestroy
        // destroys.
        material = spriteRenderer.material;

        animator.enabled = false;
        frameTime = new FrameLockedTime(FrameRate);
    }

    void OnDestroy()
    {
        Destroy(material);
    }

    public void LateUpdate()
    {
        float time = frameTime.Update();
        if (SetShaderTime)
        {
            material.SetFloat(ExternalTime, time);
        }

        if (frameTime.FrameChanged)
        {
            // Each step is exactly 1/FrameRate seconds, so at FrameRate 10 every update advances
            // the animator by 0.1 s.
            animator.Update(1f / FrameRate);
        }
    }
}
