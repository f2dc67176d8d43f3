/*
 * Asset that holds footstep animation clips, plus the sprite mask mode and tint they are played
 * with; each call picks a clip at random.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "FootstepAnimationsData", menuName = "Telvora/Footstep/Animations Data")]
public class FootstepAnimationsData : ScriptableObject
{
    public SpriteMaskInteraction MaskInteraction;
    public AnimationClip[] Animations = Array.Empty<AnimationClip>();
    public Color Color = Color.white;

    /// <summary>
    /// Keeps its value between calls and is shared by every user of this asset; it is passed by
    /// reference so the picker can update it.
    /// </summary>
    private int lastIndex;

    public AnimationClip GetRandomAnimation()
    {
        return Animations.GetRandomElement(ref lastIndex);
    }
}
