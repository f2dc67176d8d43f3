/*
 * Switches a sprite animator's default clip to the clip set for the current weather. Playback
 * restarts only when a different clip is already playing.
 */
using PowerTools;
using UnityEngine;
using AC;

/// <summary>Controls what animation to play based on the weather</summary>
public class WeatherAnimation : WeatherFields<AnimationClip> {
    private SpriteAnim spriteAnim;

    protected override void OnEnable() {
        if (spriteAnim == null) {
            // The clip already on the animator becomes the fallback default, captured once.
            spriteAnim = GetComponent<SpriteAnim>();
            Default = spriteAnim.DefaultAnim;
        }

        base.OnEnable();
    }

    protected override void SetWeather(AnimationClip clip) {
        spriteAnim.DefaultAnim = clip;
        if (spriteAnim.Playing && spriteAnim.CurrentClip != clip) {
            spriteAnim.PlayDefaultClip();
        }
    }
}
