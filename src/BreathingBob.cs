using UnityEngine;

public class BreathingBob : MonoBehaviour
{
    public float Amplitude = 0.2f;
    public float Frequency = 1f;
    private Vector3 localOffset;

    private void Awake()
    {
        localOffset = transform.localPosition;
    }

    void Update()
    {
        // Calculate the new Y value using a sine wave
        float yOffset = Mathf.Sin(Time.time * Frequency * 2 * Mathf.PI) * Amplitude;

        // Update the object's position while keeping X and Z constant
        transform.localPosition = localOffset + new Vector3(0, yOffset, 0);
    }
}
