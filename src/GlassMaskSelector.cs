/*
 * Gives the sprite a random entry from Variations at start, so instances can look different.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class GlassMaskSelector : MonoBehaviour
{
    public Sprite[] Variations;
    
    private SpriteRenderer spriteRenderer;

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = Variations.GetRandomElement();
    }
}
