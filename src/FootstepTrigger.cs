/*
 * Switches a character's footstep sounds, footstep animations and reverb when it passes through
 * this object's triggers. The global trigger event is filtered to the triggers in this object's
 * hierarchy. An enter applies this object's ground type, animations and reverb after a short
 * delay, while an exit at once restores the scene defaults from FootstepSettings and Footsteps. A
 * static field, cleared in LateUpdate, lets only the first enter in a frame act.
 */
using System.Collections;
using AC;
using UnityEngine;

public class FootstepTrigger : MonoBehaviour
{
    public GroundType groundType;
    public AudioReverbPreset reverbPreset;
    public FootstepAnimationsData animations;

    /// <summary>
    /// Set by the first enter handled in a frame; while it is set, any later enter or exit event in
    /// that frame is ignored.
    /// </summary>
    private static FootstepTrigger JustEntered;
    private const int ExitTrigger = 2;
    private const float delayAfterTrigger = 0.15f;

    public void OnRunTrigger(AC_Trigger _trigger, GameObject _collidingObject)
    {
        // The event fires for every trigger in the scene, so only triggers on this object or its
        // children are acted on.
        var triggers = gameObject.GetComponentsInChildren<AC_Trigger>();
        foreach (var trigger in triggers)
        {
            if (trigger == _trigger)
            {
                FootstepSounds footstepSounds = _collidingObject.GetComponentInChildren<FootstepSounds>();
                CharacterFootstepAnimations footstepAnimations = _collidingObject.GetComponentInChildren<CharacterFootstepAnimations>();

                if (footstepSounds && JustEntered == null)
                {
                    bool bIsExitTrigger = trigger.triggerType == ExitTrigger;

                    if (!bIsExitTrigger)
                    {
                        JustEntered = this;
                    }

                    StartCoroutine(UpdateSurfaceSounds(footstepSounds, footstepAnimations, bIsExitTrigger));
                }
            }
        }
    }

    private void LateUpdate()
    {
        JustEntered = null;
    }

    private IEnumerator UpdateSurfaceSounds(FootstepSounds footstepSounds, CharacterFootstepAnimations footstepAnimations, bool _bIsExitTrigger)
    {
        //wait until enter trigger
        if (!_bIsExitTrigger)
        {
            // Because the enter is delayed, an exit handled in the same frame is applied first and
            // is then overwritten by these values.
            yield return new WaitForSeconds(delayAfterTrigger);
        }

        //play sounds for ground type
        GroundType groundTypeToPlay = _bIsExitTrigger ? FootstepSettings.SceneGroundType : groundType;

        footstepSounds.footstepSounds = Footsteps.GetSoundsForType(groundTypeToPlay);

        if (footstepAnimations)
        {
            footstepAnimations.AnimationsData = _bIsExitTrigger ? Footsteps.DefaultFootstepAnimations : animations;
        }

        AudioReverbFilter reverbFilter = footstepSounds.gameObject.GetComponent<AudioReverbFilter>();
        
        if(reverbFilter)
        {
            reverbFilter.reverbPreset = _bIsExitTrigger ? FootstepSettings.SceneReverbPreset : reverbPreset;
        }
    }

    private void OnEnable()
    {
        KickStarter.eventManager.OnRunTrigger += OnRunTrigger;
    }

    private void OnDisable()
    {
        // The bool test skips unsubscribing when the event manager is already gone.
        if (KickStarter.eventManager)
        {
            KickStarter.eventManager.OnRunTrigger -= OnRunTrigger;
        }
    }
}
