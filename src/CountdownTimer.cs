/*
 * Counts a clock down from StartTime toward StopTime. Each UpdateTime call subtracts the real time
 * that has passed since the last call, stops at StopTime, and returns the hours, minutes and
 * seconds as strings.
 */
using System;
using UnityEngine;

public class CountdownTimer : MonoBehaviour, Timer
{
    [Info("12-hour time format: hh:mm:ss", false)]
    public string StartTime;
    [Info("12-hour time format: hh:mm:ss", false)]
    public string StopTime;
    
    private DateTime endClock;
    
    private DateTime currentClock;
    private DateTime timeLastFrame;

    public void Start()
    {
        endClock = DateTime.Parse(StopTime);

        currentClock = DateTime.Parse(StartTime);
        timeLastFrame = DateTime.Now;
    }

    public TimerData UpdateTime()
    {
        // DateTime.Now measures wall-clock time, so Time.timeScale has no effect on the countdown.
        TimeSpan timeDelta = DateTime.Now - timeLastFrame;
        currentClock -= timeDelta;

        if (currentClock <= endClock)
        {
            currentClock = endClock;
        }

        timeLastFrame = DateTime.Now;
        // "hh" is the 12-hour format, so 13:05:00 shows its hours as 01.
        return new TimerData(currentClock.ToString("hh"), currentClock.ToString("mm"), currentClock.ToString("ss"));
    }
}
