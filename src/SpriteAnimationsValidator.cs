/*
 * ValidateAllAnimationClips has an empty body, so calling it does nothing.
 */
using PowerTools;
using UnityEngine;

public static class SpriteAnimationsValidator
{
    public static void ValidateAllAnimationClips()
    {
   
    }
}
