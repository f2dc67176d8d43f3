/*
 * Wobbles a sprite around its starting local position, driving x and y with two sine waves on a
 * FrameLockedTime clock built with 10.
 */
using UnityEngine;

public class BirdPositionNoise : MonoBehaviour
{
    public float Strength = 0f;
    
    private SpriteRenderer sprite;
    private Vector3 initialPosition;
    private FrameLockedTime frameTime;
    private Vector3 timeOffset;

    private void Start()
    {
        frameTime = new FrameLockedTime(10);
        sprite = GetComponent<SpriteRenderer>();
        initialPosition = sprite.transform.localPosition;
        // Random phases in [0, 2π) keep several birds out of step with each other.
        timeOffset = new Vector3(Random.value * Mathf.PI * 2f, Random.value * Mathf.PI * 2f);
    }

    private void Update()
    {
        // Because y runs at 0.79 times the x frequency, the path isn't a straight back-and-forth;
        // a Strength of 0 keeps the sprite still.
        Vector3 noise = new Vector3(Mathf.Sin(frameTime.Time + timeOffset.x), Mathf.Sin(frameTime.Time * 0.79f + timeOffset.y));
        sprite.transform.localPosition = initialPosition + noise * Strength;
    }
}
