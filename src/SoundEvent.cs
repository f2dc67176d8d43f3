/*
 * ScriptableObject assets made from the asset menu: SoundEvent holds one clip and its volume, and
 * RandomSoundEvent holds a pool of clips with volume and variation values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RandomSoundEvent", menuName = "Telvora/Random Sound Event")]
[System.Serializable]
public class RandomSoundEvent : ScriptableObject
{
    public AudioClip[] Clips;
    public float Volume = 1;
    public float VolumeVariation;
    public float PitchVariation;
}

[CreateAssetMenu(fileName = "SoundEvent", menuName = "Telvora/Sound Event")]
[System.Serializable]
public class SoundEvent : ScriptableObject
{
    public AudioClip Clip;
    public float Volume = 1;
}
