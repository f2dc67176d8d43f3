/*
 * Plays the glass-shatter sequence as a waitable script. It shakes the camera, waits a quarter
 * second, then adds one random crack per frame inside the GlassMinPosition–GlassMaxPosition box
 * for half a second's worth of target frames. After a short delay it hides all cracks. IsFinished
 * turns true when the routine clears its handle.
 */
using System.Collections;
using AC;
using UnityEngine;

public class RunGlassBreak : WaitableScript
{
    public GlassHits GlassHits;
    public GameObject BreakTemplate;
    public Transform GlassMinPosition;
    public Transform GlassMaxPosition;
    public float BreakShakeIntensity = 0.1f;

    private Coroutine breakRoutine;
    
    public override void Run()
    {
        breakRoutine = StartCoroutine(ShowBreakingRoutine());
    }

    private IEnumerator ShowBreakingRoutine()
    {
        float animDuration = 0.25f;
        float endDelay = 0.25f;
        // At a target frame rate of 60 this is 30 frames, and the shake lasts 30/60 + 0.25 + 1 =
        // 1.75 s.
        int crackFrames = Application.targetFrameRate / 2;
        
        KickStarter.mainCamera.Shake(BreakShakeIntensity, duration: (float)crackFrames / Application.targetFrameRate  + endDelay + 1);
        yield return new WaitForSeconds(animDuration);
        for (int i = 0; i < crackFrames; i++)
        {
            yield return null;
            AddRandomHit();
        }

        yield return new WaitForSeconds(endDelay);
        GlassHits.HideAll();
        breakRoutine = null;
    }

    public override void Skip()
    {
        if (breakRoutine != null) StopCoroutine(breakRoutine);
        breakRoutine = null;
        GlassHits.HideAll();
    }

    public override bool IsFinished()
    {
        return breakRoutine == null;
    }

    private void AddRandomHit()
    {
        var min = GlassMinPosition.position;
        var max = GlassMaxPosition.position;
        var pos = new Vector2(Random.Range(min.x, max.x), Random.Range(min.y, max.y));
        GlassHits.AddGlassCrack(pos, BreakTemplate);
    }
}
