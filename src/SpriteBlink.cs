/*
 * Blinks every sprite renderer found under this object at Start, turning them on for TimeOn and
 * off for TimeOff seconds, without end.
 */
using System.Collections;
using UnityEngine;

public class SpriteBlink : MonoBehaviour
{
    public float TimeOn = 1;
    public float TimeOff = 1;

    private SpriteRenderer[] sprites;

    void Start()
    {
        sprites = GetComponentsInChildren<SpriteRenderer>();
        StartCoroutine(Blink());
    }

    IEnumerator Blink()
    {
        SetEnabled(false);
        // A random first delay of up to TimeOff puts blinkers that start together out of step.
        yield return new WaitForSeconds(Random.Range(0f, TimeOff));
        while (true)
        {
            SetEnabled(true);
            yield return new WaitForSeconds(TimeOn);
            SetEnabled(false);
            yield return new WaitForSeconds(TimeOff);
        }
    }

    private void SetEnabled(bool enabled)
    {
        foreach (var sprite in sprites)
            sprite.enabled = enabled;
    }
}
