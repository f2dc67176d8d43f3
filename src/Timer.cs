/// <summary>
/// TimerData holds the hour, minute and second strings to show; Timer implementations produce one
/// on each call, and TimerDisplay polls them every frame.
/// </summary>
public struct TimerData
{
    public readonly string Hours;
    public readonly string Minutes;
    public readonly string Seconds;

    public TimerData(string hours, string minutes, string seconds)
    {
        Hours = hours;
        Minutes = minutes;
        Seconds = seconds;
    }
}

public interface Timer
{
    TimerData UpdateTime();
}
