using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemFrameRate : MonoBehaviour
{
    //Variables
    public int FrameRate = 10;

    ParticleSystem particle;
    FrameLockedTime frameTime;

    //Methods

    private void Awake()
    {
        particle = GetComponent<ParticleSystem>();
        frameTime = new FrameLockedTime(FrameRate);

        if (!particle.main.playOnAwake)
        {
            Stop();
        }
    }

    private void LateUpdate()
    {
        frameTime.Update();

        if (frameTime.FrameChanged)
        {
            particle.Simulate(frameTime.DeltaTime, true, false, false);
            particle.Pause();
        }
    }

    /// <summary>
    /// Synchronous version of playing the particle.
    /// Use this when you want the particles to immediately show simulation steps
    /// </summary>
    public void Play()
    {
        particle.Simulate(0, true, true, false);
    }

    /// <summary>
    /// Synchronous version of stopping the particle. Does NOT clear the existing particles
    /// </summary>
    public void Stop()
    {
        particle.Stop();
    }

    public void StopAndLetFinish()
    {
        particle.Stop(true, ParticleSystemStopBehavior.StopEmitting);
    }
}
