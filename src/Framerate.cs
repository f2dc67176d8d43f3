/*
 * Shows a smoothed frame rate in a Text, refreshed once every SampleIntervalInSeconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Framerate : MonoBehaviour
{
    public float SampleIntervalInSeconds;
    private Text textComponent;
    private float fps;
    private float nextSampleTime;

    void Start()
    {
        textComponent = GetComponent<Text>();
    }

    void Update()
    {
        const float lerpValue = 0.9f;
        // An exponential average gives each new sample a weight of 0.1: at 60 with a 0.02 s frame,
        // 60*0.9 + 50*0.1 = 59.
        fps = (fps * lerpValue) + (1/Time.unscaledDeltaTime * (1.0F - lerpValue));

        if (nextSampleTime < Time.unscaledTime)
        {
            textComponent.text = fps.ToString("0") + " fps";
            nextSampleTime = Time.unscaledTime + SampleIntervalInSeconds;
        }
    }
}
