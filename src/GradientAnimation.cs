/*
 * Moves a material float named AnimateTime from 0 toward 1 over AnimateTime seconds in a
 * coroutine, started in Start when StartOnAwake is set. Stop halts the run, and Complete halts it
 * and forces the value to 1.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class GradientAnimation : MonoBehaviour
{
    //Variables
    [Info("Requires that the sprite has a secondary texture named '_Gradient' with the gradient texture. '_Mask' is optional.", true)]
    public float AnimateTime = 5f;
    public bool StartOnAwake = true;

    private SpriteRenderer spriteRenderer;
    private Coroutine routine;


    //Methods

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        if (StartOnAwake)
        {
            Play();
        }
    }

    private IEnumerator RunGradient()
    {
        var material = spriteRenderer.material;
        var endTime = Time.time + AnimateTime;
        while (Time.time < endTime)
        {
            // Progress is elapsed time over duration: with AnimateTime 5, two seconds in gives (5
            // - 3) / 5 = 0.4; the loop ends without writing exactly 1, and a duration of 0 writes
            // nothing.
            material.SetFloat("AnimateTime", (AnimateTime - (endTime - Time.time)) / AnimateTime);
            yield return null;
        }
    }

    [ContextMenu("Play")]
    public void Play()
    {
        // Each call starts a new coroutine and keeps only the latest handle, so Stop halts only
        // that one.
        routine = StartCoroutine(RunGradient());
    }

    public void Stop()
    {
        if (routine != null)
        {
            StopCoroutine(routine);
        }
        routine = null;
    }

    public void Complete()
    {
        Stop();
        spriteRenderer.material.SetFloat("AnimateTime", 1f);
    }
}
