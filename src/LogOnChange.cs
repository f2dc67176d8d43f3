/*
 * CheckChange logs the value whenever it compares unequal to the last one.
 */
using System;
using UnityEngine;

public class LogOnChange<T> where T: IConvertible, IComparable
{
    private T last;
    private string title;

    public LogOnChange(string title)
    {
        this.title = title;
    }

    public void CheckChange(T value)
    {
        // last starts as default(T), so a first int value of 0 is not logged.
        if (value.CompareTo(last) == 0)
            return;

        last = value;
        Debug.Log($"{title} changed to {value}");
    }
}
