/*
 * Each frame, reads the active timer and writes its hours, minutes and seconds into the three text
 * fields. It starts on the countdown, and ShowRandomNumbers switches it to the random digits, with
 * no method here switching back.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerDisplay : MonoBehaviour
{
    public Text HoursText;
    public Text MinutesText;
    public Text SecondsText;

    public CountdownTimer CountdownTimer;
    public RandomTimer RandomTimer;

    private bool showingRandomNumbers = false;
    private Timer activeTimer;

    private void Start()
    {
        activeTimer = CountdownTimer;
    }

    public void ShowRandomNumbers()
    {
        activeTimer = RandomTimer;
    }

    private void Update()
    {
        TimerData timerData = activeTimer.UpdateTime();
        HoursText.text = timerData.Hours;
        MinutesText.text = timerData.Minutes;
        SecondsText.text = timerData.Seconds;
    }
}
