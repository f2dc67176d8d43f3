public interface Timer
{
    TimerData UpdateTime();
}
