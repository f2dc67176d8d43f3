/// <summary>
/// Contract for an object that reports through IsComplete whether it is finished.
/// </summary>
public interface PoolObject
{
    bool IsComplete();
}
