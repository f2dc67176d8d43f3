/*
 * Pairs one sprite name with its allowed scales, stored inside CharacterSpriteScalingLevels.
 */
using System.Collections.Generic;

[System.Serializable]
public class ScalingLevels
{
    public string SpriteName;
    public List<float> Levels;
}
