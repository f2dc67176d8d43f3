/*
 * Maps the mouth-shape letters A to H and the rest shape X to the nine sprites, in that order.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "MouthShapes", menuName = "Telvora/LipSync/Mouth Shapes")]
public class MouthShapes : ScriptableObject
{
    public Sprite[] Sprites = new Sprite[9];

    /// <summary>
    /// Each index follows the letter and X takes the last slot; any other character throws, so
    /// Sprites needs all nine entries.
    /// </summary>
    public Sprite GetSprite(char shape)
    {
        switch (shape)
        {
            case 'A':
                return Sprites[0];
            case 'B':
                return Sprites[1];
            case 'C':
                return Sprites[2];
            case 'D':
                return Sprites[3];
            case 'E':
                return Sprites[4];
            case 'F':
                return Sprites[5];
            case 'G':
                return Sprites[6];
            case 'H':
                return Sprites[7];
            case 'X':
                return Sprites[8];
            default:
                throw new Exception($"Invalid shape: {shape}");
        }
    }
}
