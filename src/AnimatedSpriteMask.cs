/*
 * Copies the SpriteRenderer's current sprite into this object's SpriteMask every frame, so the
 * mask follows the sprite animation.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteMask))]
public class AnimatedSpriteMask : MonoBehaviour
{
    public SpriteRenderer SpriteRenderer;
    SpriteMask Mask;

    void OnEnable()
    {
        Mask = GetComponent<SpriteMask>();
    }

    // Update is called once per frame
    void Update()
    {
        Mask.sprite = SpriteRenderer.sprite;
    
    }
}
