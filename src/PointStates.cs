/*
 * Pairs an idle sprite with a selected sprite and returns one of them according to the selection
 * flag.
 */
using System;
using UnityEngine;

[Serializable]
public class PointStates
{
    public Sprite Idle;
    public Sprite Selected;
    public Sprite GetSprite(bool isSelected)
    {
        if (isSelected)
        {
            return Selected;
        }
        return Idle;
    }
}
