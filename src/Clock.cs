/*
 * Shows an in-game clock that starts at StartClockTime and advances at real-time speed. It stores
 * its progress as whole minutes in the MinutesElapsed variable. The real-time anchor is rebuilt
 * from that variable in Start and after every finished load, so a loaded game resumes from the
 * saved minute. Once the clock passes EndClockTime, the anchor is moved forward an hour, so the
 * last hour repeats.
 */
using UnityEngine;
using UnityEngine.UI;
using AC;

public class Clock : LateEnabledBehaviour
{
    public Text ClockText;
    public Variables Variables;
    [Info("12-hour time format: hh:mm", false)]
    public string StartClockTime;
    [Info("Will loop the last hour after this time", false)]
    public string EndClockTime;
    
    private System.DateTime startClock;
    private System.DateTime endClock;
    private System.DateTime startTimeActual;
    private GVar minutesElapsedVariable;

    protected override void Start()
    {
        startClock = System.DateTime.Parse(StartClockTime);
        endClock = System.DateTime.Parse(EndClockTime);
        // Parse yields a time on today's date, so an end earlier than the start is pushed 12 hours
        // on; for example, a start of 11:00 and an end of 2:00 makes the end 14:00.
        if (endClock < startClock) endClock = endClock.AddHours(12);
        minutesElapsedVariable = Variables.GetVariable("MinutesElapsed");
        UpdateTime();
        base.Start();
    }

    protected override void OnLateEnable()
    {
        KickStarter.eventManager.OnFinishLoading += UpdateTime;
    }

    protected override void OnLateDisable()
    {
        KickStarter.eventManager.OnFinishLoading -= UpdateTime;
    }

    private void UpdateTime()
    {
        // Backdates the anchor by the stored minutes; with 25 stored, the clock reads the start
        // time plus 25 minutes straight away.
        startTimeActual = System.DateTime.Now - new System.TimeSpan(0, minutesElapsedVariable.IntegerValue, 0);
    }
    // Update is called once per frame
    void Update()
    {
        System.DateTime currentClock = GetCurrentClock();
        if(currentClock > endClock) {
            startTimeActual += new System.TimeSpan(1, 0, 0);
            currentClock = GetCurrentClock();
        }
        ClockText.text = currentClock.ToString("h:mm");
        // Whole minutes since the start are what UpdateTime reads back after a load; each time the
        // clock loops, the value drops by 60.
        minutesElapsedVariable.val = (int)currentClock.Subtract(startClock).TotalMinutes;
    }

    private System.DateTime GetCurrentClock() {
        return startClock + (System.DateTime.Now - startTimeActual);
    }
}
