/*
 * Keeps an editable list of allowed scale values for each sprite and snaps requested scales to
 * those values. Entries are matched by sprite name, and lookups take the first matching entry.
 * GetScalingLevels is the lookup the other methods build on: GetClosestLevel snaps a scale,
 * SetScalingLevels adds or replaces a list, and CompareLevels counts the values that two sprites'
 * lists share.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "CharacterSpriteScalingLevels", menuName = "Telvora/Character Sprite Scaling Levels")]
public class CharacterSpriteScalingLevels : ScriptableObject
{
    public const float LowestScale = 0.6f;

    [SerializeField] private List<ScalingLevels> scalingLevels = new List<ScalingLevels>();

    public bool HasScalingLevels(Sprite sprite)
    {
        return GetScalingLevels(sprite) != null;
    }

    public List<float> GetScalingLevels(Sprite sprite)
    {
        string spriteName = sprite.name;
        ScalingLevels levels = null;
        foreach (ScalingLevels l in scalingLevels)
        {
            if (l.SpriteName != spriteName) continue;

            levels = l;
            break;
        }

        // Returns the stored list itself rather than a copy, so a caller that edits the result
        // edits the asset's data.
        return levels == null ? null : levels.Levels;
    }

    public float GetClosestLevel(Sprite sprite, float scale)
    {
        if (!HasScalingLevels(sprite))
        {
            return scale;
        }

        List<float> levels = GetScalingLevels(sprite);
        float closestLevel = levels[0];
        float minDistance = float.MaxValue;
        // A scale below the first level comes back unchanged; for example, levels {1, 2, 3} and
        // scale 0.8 give 0.8.
        if (scale < closestLevel)
        {
            return scale;
        }
        // The walk stops at the first level that is no closer than the best so far, so it finds
        // the nearest level when the levels ascend. For {1, 2, 3} and scale 2.4, the distances
        // 1.4, 0.4 and 0.6 give 2.
        foreach (float level in levels)
        {
            float distance = UnityEngine.Mathf.Abs(scale - level);
            if (distance >= minDistance)
            {
                break;
            }
            closestLevel = level;
            minDistance = distance;
        }

        return closestLevel;
    }

    public void SetScalingLevels(Sprite sprite, List<float> levels)
    {
        if (!HasScalingLevels(sprite))
        {
            scalingLevels.Add(new ScalingLevels() { SpriteName = sprite.name, Levels = levels });
        }
        else
        {
            // Single expects exactly one entry with this name and throws if there are duplicates.
            scalingLevels.Single(x => x.SpriteName == sprite.name).Levels = levels;
        }
    }

    public LevelsComparison CompareLevels(Sprite a, Sprite b)
    {
        // A sprite with no entry counts as an empty list, so every level of the other sprite
        // counts as different.
        List<float> levelsA = GetScalingLevels(a) ?? new List<float>();
        List<float> levelsB = GetScalingLevels(b) ?? new List<float>();

        LevelsComparison result = new LevelsComparison();

        // Repeated values are counted once per occurrence: A {1, 1, 2} against B {1} gives 2
        // equal, 1 different in A and 0 different in B.
        foreach (float level in levelsA)
        {
            if (levelsB.Contains(level))
            {
                result.NumberOfEqual++;
                continue;
            }

            result.DifferentInA++;
        }

        foreach (float level in levelsB)
        {
            if (!levelsA.Contains(level))
            {
                result.DifferentInB++;
            }
        }

        return result;
    }

    public struct LevelsComparison
    {
        public int NumberOfEqual;
        public int DifferentInA;
        public int DifferentInB;
    }
}
