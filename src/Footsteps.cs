/*
 * Static store for footstep audio. ReadFootsteps takes the sound collection, the default
 * animations and the asset bundle, then fills each ground type's clip array from the bundle by
 * filename. ReadFootsteps must run before GetSoundsForType or GetSoundClip, because both read the
 * stored collection and bundle.
 */
using AC;
using System.Linq;
using UnityEngine;

public static class Footsteps
{
    private static FootstepSoundsCollection footstepSoundsCollection;
    private static AssetBundle assetBundle;

    public static FootstepAnimationsData DefaultFootstepAnimations { get; private set; }

    public static EventManager.Delegate_Generic OnFinishLoading;

    public static bool HasLoadedFootsteps()
    {
        // A non-null bundle marks the load as done for the rest of the session.
        return assetBundle != null;
    }

    private static void LoadSounds()
    {
        foreach (var data in footstepSoundsCollection.FootstepSounds)
        {
            data.Sounds = new AudioClip[data.SoundFilenames.Length];

            for (int i = 0; i < data.SoundFilenames.Length; i++)
            {
                string fileName = data.SoundFilenames[i];

                AudioClip clip = assetBundle.LoadAsset<AudioClip>(fileName);

                // A missing clip is logged and leaves a null at that index, which keeps the
                // indices aligned with the filenames.
                if (clip)
                {
                    data.Sounds[i] = clip;
                }
                else
                {
                    Debug.Log("ERROR: Failed to load audio clip " + fileName);
                }
            }
        }

        OnFinishLoading?.Invoke();
    }

    public static AudioClip[] GetSoundsForType(GroundType _Type)
    {
        // Single throws unless exactly one entry has this ground type.
        FootstepSoundsData soundsData = footstepSoundsCollection.FootstepSounds.Single(x => x.GroundType == _Type);

        return soundsData.Sounds;
    }

    public static AudioClip GetSoundClip(string name)
    {
        return assetBundle.LoadAsset<AudioClip>(name);
    }

    public static void ReadFootsteps(FootstepSoundsCollection footstepSounds, FootstepAnimationsData defaultAnimations, AssetBundle bundle)
    {
        footstepSoundsCollection = footstepSounds;
        DefaultFootstepAnimations = defaultAnimations;
        assetBundle = bundle;

        LoadSounds();
    }
}
