/*
 * Swaps the renderer's sprite per weather, using its starting sprite as Default.
 */
using UnityEngine;

public class WeatherSprite : WeatherFields<Sprite> {

    private SpriteRenderer spriteRenderer;

    protected override void OnEnable()
    {
        // Capturing the sprite once keeps a weather sprite from becoming Default after a
        // re-enable.
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            Default = spriteRenderer.sprite;
        }
        base.OnEnable();
    }

    protected override void SetWeather(Sprite sprite)
    {
        spriteRenderer.sprite = sprite;
    }
}
