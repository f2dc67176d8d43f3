/*
 * Jitters the object around its starting local position with noise each frame, driven either by
 * game time or by a FrameLockedTime timer, until Stop clears IsRunning.
 */
using UnityEngine;

public class AnimateShaking : MonoBehaviour
{
    public float Strength = 1f;
    public float Frequency = 1f;
    public bool IsRunning = true;

    public bool FrameLockedTime;
    FrameLockedTime timer;

    Vector3 startPosition;

    private float noise(float x)
    {
        return Noise.cnoise(x, 0);
    }

    void Awake()
    {
        timer = new FrameLockedTime(10);
        timer.Update(UnityEngine.Random.Range(0, 100));
        startPosition = transform.localPosition;
    }

    void Update()
    {
        if (!IsRunning)
            return;

        var time = Time.time;
        if (FrameLockedTime)
            time = timer.Update();

        // The vertical axis samples the noise at twice the rate of the horizontal. Strength is
        // scaled by 0.1, so Strength 1 gives offsets of a tenth of the noise value.
        var xOff = noise(time * 10 * Frequency) * Strength * 0.1f;
        var yOff = noise(time * 20 * Frequency) * Strength * 0.1f;

        transform.localPosition = startPosition + new Vector3(xOff, yOff);
    }

    public void Stop()
    {
        // Stopping leaves the object at its last shaken position instead of restoring the start.
        IsRunning = false;
    }
}
