/*
 * When the mouth sprite changes frame and no spit animation is playing, plays a randomly chosen
 * spit clip, comparing against the sprite stored on the previous frame.
 */
using PowerTools;
using UnityEngine;

public class CoreySpit : MonoBehaviour
{
    public SpriteRenderer MouthRenderer;
    public SpriteAnim SpitAnim;
    public AnimationClip[] SpitClips;
    
    private Sprite lastMouthSprite;
    
    private void Update()
    {
        if (MouthRenderer.sprite != lastMouthSprite && !SpitAnim.IsPlaying())
        {
            SpitAnim.Play(SpitClips.GetRandomElement());
        }
        
        lastMouthSprite = MouthRenderer.sprite;
    }
}
