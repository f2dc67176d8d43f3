/*
 * Scrolls a sprite along x at spriteSpeed units per second and jumps it forward once its local x
 * reaches zero or below, which loops it.
 */
using UnityEngine;

public class SpriteScroll : MonoBehaviour {
    private SpriteRenderer spriteR;
    private Sprite sprite;
    public float spriteSpeed;
    private float threshold, spritePos;
        
    void Awake()
    {
        spriteR = GetComponent<SpriteRenderer>();
        sprite = spriteR.sprite;
        spritePos = gameObject.GetComponent<Transform>().localPosition.x;
        // Texture width minus 4 pixels, negated and in world units. For example, a 260-pixel
        // texture at 32 pixels per unit gives -8, so each wrap moves it 8 units.
        threshold = -(sprite.texture.width - 4) / sprite.pixelsPerUnit;
    }
        
    void Update()
    {
        transform.Translate(spriteSpeed * Time.deltaTime, 0, 0);
        spritePos = gameObject.GetComponent<Transform>().localPosition.x;
        if (spritePos <= 0)
        {
            transform.Translate(-threshold, 0, 0);
        }
    }
}
