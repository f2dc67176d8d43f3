/*
 * Fades a particle system's material alpha in on Play and out on Stop using DOTween. Awake gives
 * the renderer its own copy of the material, with alpha 1 or 0 depending on playOnAwake. OnDestroy
 * kills tweens on that copy and destroys it. Play and Stop each cancel the running fade before
 * starting a new one.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemFade : MonoBehaviour
{
    //Variables
    public float FadeTime = 0.3f;

    private ParticleSystemRenderer particleRenderer;
    private ParticleSystem particleSystem;
    private Coroutine fadeRoutine;

    private float alpha;

    //Methods

    private void Awake()
    {
        particleRenderer = GetComponent<ParticleSystemRenderer>();
        particleSystem = GetComponent<ParticleSystem>();

        alpha = particleSystem.main.playOnAwake ? 1 : 0;

        // The private copy keeps fades from changing other renderers that share the original
        // material.
        var mat = new Material(particleRenderer.sharedMaterial);
        particleRenderer.sharedMaterial = mat;
        // A duration of 0 applies the starting alpha immediately.
        particleRenderer.sharedMaterial.DOFade(alpha, 0);
    }

    private void OnDestroy()
    {
        particleRenderer.sharedMaterial.DOKill();
        Destroy(particleRenderer.sharedMaterial);
    }

    public void Play()
    {
        particleSystem.Play();
        StopCurrentFade();
        fadeRoutine = StartCoroutine(DoParticlesFade(true));
    }

    public void Stop()
    {
        particleSystem.Stop();
        StopCurrentFade();
        // Coroutines cannot start on an inactive object, so in that case the particles stop
        // without fading.
        if (gameObject.activeInHierarchy)
        {
            fadeRoutine = StartCoroutine(DoParticlesFade(false));
        }
    }

    private void StopCurrentFade()
    {
        if (fadeRoutine != null)
        {
            // The tween is killed as well, since stopping only the coroutine would leave the fade
            // running on the material.
            particleRenderer.sharedMaterial.DOKill();
            StopCoroutine(fadeRoutine);
            fadeRoutine = null;
        }
    }

    private IEnumerator DoParticlesFade(bool fadeIn)
    {
        yield return particleRenderer.sharedMaterial.DOFade(fadeIn ? 1 : 0, FadeTime).WaitForCompletion();
    }
}
