/*
 * Sound set for one ground type: the filenames are authored, and Sounds is filled from the asset
 * bundle at load, index for index.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "FootstepSoundsData", menuName = "Telvora/Footstep/Sounds Data")]
public class FootstepSoundsData : ScriptableObject
{
    public GroundType GroundType;
    [HideInInspector] public AudioClip[] Sounds;
    public string[] SoundFilenames;
}
