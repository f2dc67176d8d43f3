/*
 * Adds one crack at EricTransform's position, shakes the camera, plays hit particles there and
 * checks whether the glass breaks. It finishes at once, so Skip has nothing to do.
 */
using AC;
using UnityEngine;

public class RunGlassHit : WaitableScript
{
    public GlassHits GlassHits;
    public Transform EricTransform;
    public ParticleSystemFrameRate HitParticles;
    public float HitShakeIntensity = 0.1f;
    public float ShakeDuration = 0.1f;

    public override void Run()
    {
        GlassHits.AddGlassCrack(EricTransform.position, GlassHits.HitTemplate);
        KickStarter.mainCamera.Shake(HitShakeIntensity, duration:ShakeDuration);
        HitParticles.transform.position = EricTransform.position;
        HitParticles.Play();
        GlassHits.CheckBreak();
    }

    public override void Skip()
    {
        
    }

    public override bool IsFinished()
    {
        return true;
    }
}
