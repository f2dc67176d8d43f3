/*
 * A serializable float interval that defaults to 0 to 1 and returns a random value from Unity's
 * Random.Range.
 */
using UnityEngine;

[System.Serializable]
public class Range
{
    public float min, max;

    public Range(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

    public Range() : this(0f, 1f)
    {

    }

    public float RandomValue()
    {
        return Random.Range(min, max);
    }
}
