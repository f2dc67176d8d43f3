/*
 * Per-scene component that publishes the scene's default ground type and reverb preset as statics.
 * On first use it loads the footstep asset bundle asynchronously and hands it to Footsteps,
 * together with the sound list and the default animations.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class FootstepSettings : MonoBehaviour
{
    public FootstepSoundsCollection FootstepSounds;
    public GroundType DefaultGroundType;
    public AudioReverbPreset DefaultReverbPreset;

    public FootstepAnimationsData DefaultFootstepAnimations;

    public static GroundType SceneGroundType;
    public static AudioReverbPreset SceneReverbPreset;

    public void OnEnable()
    {
        // These statics are read by FootstepTrigger on exit to restore the scene defaults, and
        // each settings component that is enabled overwrites them.
        SceneGroundType = DefaultGroundType;
        SceneReverbPreset = DefaultReverbPreset;
    }

    public void Awake()
    {
        StartCoroutine(LoadFootsteps());
    }

    private IEnumerator LoadFootsteps()
    {
        // This guard loads the bundle once per session, so a later scene's settings skip the load.
        if (!Footsteps.HasLoadedFootsteps())
        {
            var bundle = Path.Combine(Application.streamingAssetsPath, "footsteps");
            var assetBundleRequest = AssetBundle.LoadFromFileAsync(bundle);
            yield return assetBundleRequest;

            Footsteps.ReadFootsteps(FootstepSounds, DefaultFootstepAnimations, assetBundleRequest.assetBundle);
        }
    }
}
