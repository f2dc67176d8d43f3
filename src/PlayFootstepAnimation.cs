/*
 * Pooled footstep effect: Play starts a random clip from the data with its mask mode and tint, and
 * IsComplete turns true once the animation stops.
 */
using UnityEngine;
using PowerTools;

public class PlayFootstepAnimation : MonoBehaviour, PoolObject
{
    public SpriteAnim SpriteAnim;
    public SpriteRenderer SpriteRenderer;

    public bool IsComplete() => !SpriteAnim.IsPlaying();

    public void Play(FootstepAnimationsData data)
    {
        SpriteAnim.Play(data.GetRandomAnimation());
        SpriteRenderer.maskInteraction = data.MaskInteraction;
        SpriteRenderer.color = data.Color;
    }
}
