/*
 * Marks a field with a parameterless property attribute that holds no data.
 */
using UnityEngine;

public class MultilineDynamicAttribute : PropertyAttribute
{
    public MultilineDynamicAttribute()
    {
    }
}
