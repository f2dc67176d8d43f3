/*
 * Fades a CanvasGroup's alpha between MinFade and MaxFade with a coroutine. The running coroutine
 * is exposed as fadeRoutine so that callers can poll for completion. Starting a fade stops any
 * fade in progress. The new fade resumes from the current alpha instead of jumping to its start
 * value, so reversing midway continues smoothly.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasFader : MonoBehaviour
{
    public float MaxFade = 1;
    public float FadeTime;
    public float MinFade;
    private CanvasGroup canvasGroup;
    
    public Coroutine fadeRoutine { get; private set; }
    
    private float start;
    private float target;

    private void OnEnable()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void FadeIn(float fadeInTime = 0)
    {
        // A zero argument keeps the stored FadeTime. Any other value replaces it for this fade and
        // later ones.
        SetFadeTime(fadeInTime);
        start = MinFade;
        target = MaxFade;
        StopFade();
        fadeRoutine = StartCoroutine(Fade());
    }

    public void FadeInInstant()
    {
        StopFade();
        canvasGroup.alpha = MaxFade;
    }

    public void FadeOut(float fadeOutTime = 0)
    {
        SetFadeTime(fadeOutTime);
        start = MaxFade;
        target = MinFade;
        StopFade();
        fadeRoutine = StartCoroutine(Fade());
    }

    public void FadeOutInstant()
    {
        StopFade();
        canvasGroup.alpha = MinFade;
    }

    private void SetFadeTime(float newFadeTime)
    {
        if (!Mathf.Approximately(newFadeTime, 0))
        {
            FadeTime = newFadeTime;
        }
    }

    private float TimePercentage(ref (float startTime, float alreadyElapsed) tuple)
    {
        return (Time.time - tuple.startTime + tuple.alreadyElapsed)/FadeTime;
    }

    private IEnumerator Fade()
    {
        var tuple = (startTime: 0f, alreadyElapsed: 0f);
        //This is the crux of the solution
        tuple.alreadyElapsed = (canvasGroup.alpha - start) / (target - start) * FadeTime;
        tuple.startTime = Time.time;
        while (TimePercentage(ref tuple) <= 1)
        {
            canvasGroup.alpha = Mathf.Lerp(start, target, TimePercentage(ref tuple));
            yield return null;
        }

        // Snaps to the exact target, since the last frame's lerp can stop short of it.
        canvasGroup.alpha = target;
        fadeRoutine = null;
    }

    public void StopFade()
    {
        if (fadeRoutine != null)
        {
            StopCoroutine(fadeRoutine);
            fadeRoutine = null;
        }
    }

    public void SetVisible(bool isVisible)
    {
        canvasGroup.alpha = isVisible ? MaxFade : MinFade;
    }
}
