/*
 * Tweens the shared static FadeVolume towards 1 or 0 with DOTween, notifying AC that SFX volume
 * changed on every step so listeners can reapply it. Only one fade sequence per instance runs at a
 * time. Finishing a save load kills it and restores full volume.
 */
using AC;
using DG.Tweening;
using UnityEngine;

public class SFXFading : MonoBehaviour
{
    public enum FadeAction { FadeIn, FadeOut }

    public static float FadeVolume = 1f;
    Coroutine fadeRoutine;
    Sequence fadeSequence;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void Init()
    {
        FadeVolume = 1f;
    }

    public void Start()
    {
        KickStarter.eventManager.OnFinishLoading += OnFinishLoading;
    }

    private void OnDestroy()
    {
        KickStarter.eventManager.OnFinishLoading -= OnFinishLoading;
    }

    private void OnFinishLoading()
    {
        if(fadeSequence != null)
            fadeSequence.Kill();
        
        FadeVolume = 1;
    }

    public void Fade(FadeAction fade, float fadeTime)
    {
        if(fadeSequence != null)
            fadeSequence.Kill();
        
        // The tween starts from the current FadeVolume, so a fade-out interrupted at 0.5 and
        // followed by a fade-in rises from 0.5.
        float target = fade == FadeAction.FadeIn ? 1 : 0;

        fadeSequence = DOTween.Sequence()
        .Append(DOTween.To(() => FadeVolume, SetFadeVolume, target, fadeTime))
        .AppendCallback(() => fadeSequence = null);
    }

    private static void SetFadeVolume(float x)
    {
        FadeVolume = x;
        KickStarter.eventManager.Call_OnSFXVolumeChanged();
    }
}
