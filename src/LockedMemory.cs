/*
 * Describes a timed lock of a string in SimulatedMemory; two locks share memory when their start
 * cell and length match, whatever their text.
 */
using UnityEngine;
public class LockedMemory
{
    public int StartRow, StartColumn;
    public string Data;
    public float StartTime;
    public float Duration;

    public bool IsExpired(float currentTime) {
        // A lock with StartTime 2 and Duration 5 expires only once the time passes 7, not at 7.
        return Duration > 0 && (currentTime - StartTime) > Duration;
    }

    public bool UsesSameMemory(LockedMemory memory) {
        return StartRow == memory.StartRow &&
            StartColumn == memory.StartColumn && 
            Data.Length == memory.Data.Length;
    }
}
