/*
 * Tints this object's sprite renderers, and optionally its children's, with the colour set for
 * Rainy, Cloudy or Night. The renderers are collected on every enable, before the base enable
 * runs. Sunny has no case, so the last tint stays.
 */
using UnityEngine;

public class WeatherTint : WeatherCheck
{
    public Color Rainy, Cloudy, Night;

    public bool AffectChildren = true;

    private SpriteRenderer[] spriteRenderers = null;

    protected override void OnEnable()
    {
        if (AffectChildren)
        {
            // This includes this object's own renderer; renderers on inactive children are not
            // collected.
            spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        }
        else
        {
            spriteRenderers = new[] { GetComponent<SpriteRenderer>() };
        }

        base.OnEnable();
    }

    protected override void WeatherChanged(Weather weather)
    {
        void Set(Color color)
        {
            foreach(var r in spriteRenderers)
            {
                r.color = color;
            }
        }

        switch(weather)
        {
            case Weather.Rainy:
                Set(Rainy);
                break;
            case Weather.Cloudy:
                Set(Cloudy);
                break;
            case Weather.Night:
                Set(Night);
                break;
        }
    }


}
