/*
 * Returns three random two-digit strings and keeps them until a random interval has passed, then
 * makes a new set.
 */
using UnityEngine;

public class RandomTimer : MonoBehaviour, Timer
{
    public float DelayBetweenUpdates = 0.3f;
    
    private TimerData currentTime;
    private float nextDelay;
    private float startTime;
    
    public TimerData UpdateTime()
    {
        if (Time.time - startTime > nextDelay)
        {
            startTime = Time.time;
            // The interval is within ±25% of DelayBetweenUpdates, e.g. 0.3 gives 0.225 to 0.375
            // seconds.
            nextDelay = Random.Range(DelayBetweenUpdates * 0.75f, DelayBetweenUpdates * 1.25f);
            currentTime = new TimerData(GetRandomNumberSet(), GetRandomNumberSet(), GetRandomNumberSet());
        }

        return currentTime;
    }

    private string GetRandomNumberSet()
    {
        // The integer Random.Range excludes 99, so values run from 00 to 98.
        return Random.Range(0, 99).ToString("00");
    }
}
