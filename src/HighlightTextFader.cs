/*
 * Shows or hides a highlight text through a CanvasFader, optionally delaying fade-ins by
 * delayTime. isVisible tracks the state once a fade actually starts. A change requested while the
 * object is inactive is stored in queuedFade and started on the next OnEnable. Every new request
 * first cancels a pending delay or queued fade.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CanvasFader))]
public class HighlightTextFader : MonoBehaviour
{
    public float delayTime;
    public float fadeInTime;
    public float fadeOutTime;

    private CanvasFader fader;
    private Func<IEnumerator> queuedFade;
    private bool isVisible;
    private Coroutine delayRoutine;
    
    private CanvasFader Fader {
        get
        {
            if (fader == null)
            {
                fader = GetComponent<CanvasFader>();
            }
            return fader;
        }
    }

    private void OnEnable()
    {
        if (queuedFade != null)
        {
            delayRoutine = StartCoroutine(queuedFade());
            queuedFade = null;
        }
        else
        {
            // Enabling without a queued fade starts the text hidden.
            Fader.SetVisible(false);
        }
    }

    private void OnDisable()
    {
        isVisible = false;
        Fader.SetVisible(false);
    }

    public void SetVisible(bool shouldBeVisible, bool doFade, bool skipDelay = false)
    {
        StopDelay();
        // isVisible changes only once a fade starts. So a request made during a pending delay
        // either restarts it or, if it matches the old state, only cancels it.
        if (shouldBeVisible == isVisible) return;

        // Without fading, or when both the current and requested states are hidden, the change
        // applies at once.
        if (!doFade || !(shouldBeVisible || isVisible))
        {
            isVisible = shouldBeVisible;
            Fader.SetVisible(shouldBeVisible);
            return;
        }

        // Only fade-ins wait, and only when delayTime is non-zero.
        var useDelay = !skipDelay && shouldBeVisible && !Mathf.Approximately(delayTime, 0);

        if (isActiveAndEnabled)
        {
            delayRoutine = StartCoroutine(PerformFade(shouldBeVisible, useDelay));
        }
        else
        {
            queuedFade = () => PerformFade(shouldBeVisible, useDelay);
        }
    }

    private IEnumerator PerformFade(bool shouldBeVisible, bool useDelay)
    {
        if (useDelay)
        {
            yield return new WaitForSeconds(delayTime);
        }

        // Set after the delay, so a cancelled delay leaves the previous state in place.
        isVisible = shouldBeVisible;
        if (isVisible)
        {
            Fader.FadeIn(fadeInTime);
        }
        else
        {
            Fader.FadeOut(fadeOutTime);
        }
    }

    private void StopDelay()
    {
        queuedFade = null;
        if (delayRoutine == null) return;
        StopCoroutine(delayRoutine);
        delayRoutine = null;
    }
}
