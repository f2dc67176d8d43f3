/*
 * Loops for as long as the object exists. All glows fade down to near OpacityRange.min and then
 * back up to near OpacityRange.max, with both halves using the same random duration. Any running
 * tweens are killed on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GlowFading : MonoBehaviour
{
    public List<SpriteRenderer> Glows;
    public Range OpacityRange;
    public float OpacityRandomness;
    public Range FadeTimeRange;

    private void Start()
    {
        StartCoroutine(FadeRoutine());
    }

    private void OnDestroy()
    {
        foreach (SpriteRenderer glow in Glows)
        {
            // Passing false stops each tween where it is instead of jumping it to its end value.
            glow.DOKill(false);
        }
    }

    private IEnumerator FadeRoutine()
    {
        while (true)
        {
            float time = Random.Range(FadeTimeRange.min, FadeTimeRange.max);

            foreach (SpriteRenderer glow in Glows)
            {
                // Each glow gets its own low target, e.g. min 0.2 with randomness 0.1 gives 0.2 to
                // 0.3.
                float randomness = Random.Range(OpacityRange.min, OpacityRange.min + OpacityRandomness);
                glow.DOFade(randomness, time);
            }

            yield return new WaitForSeconds(time);

            foreach (SpriteRenderer glow in Glows)
            {
                // The high targets lie in [max − randomness, max], mirroring the low band.
                float randomness = Random.Range(OpacityRange.max - OpacityRandomness, OpacityRange.max);
                glow.DOFade(randomness, time);
            }

            yield return new WaitForSeconds(time);
        }
    }
}
