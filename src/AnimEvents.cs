/*
 * Handles cues from a sprite animation on a child of a character. It plays sounds through the
 * parent's SFX Sound component, flips the character sprite, triggers footstep sounds and
 * animations, starts action lists or cutscenes, toggles a shadow renderer, and pauses the
 * animation for random delays. Delays are gated by useDelays. AC events switch it off when this
 * character starts a path or controller move, or when the player enters a cutscene, and switch it
 * back on when the move ends or another game state begins. Awake caches parent components,
 * OnEnable resolves the character and subscribes, and OnDisable unsubscribes.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using PowerTools;

public class AnimEvents : MonoBehaviour
{
	/// <summary>
	/// Taken from this same GameObject in OnEnable; the delay logic pauses and resumes it.
	/// </summary>
	private SpriteAnim spriteAnim;
	/// <summary>
	/// Handle of the running ResumeAfterDelay, or null when no delay is pending; StopDelays relies
	/// on it to cancel and resume.
	/// </summary>
	private Coroutine delayRoutine;
	
	/// <summary>
	/// Only read by OnEnterGameState, so game-state changes affect delays for the player alone.
	/// </summary>
	bool isPlayer;
	AC.Char character;
    AC.FootstepSounds footstepSounds;
    CharacterFootstepAnimations footstepAnimations;
    SpriteRenderer characterSpriteRenderer;
    SpriteAnimNodes characterAnimNodes;

    /// <summary>
    /// Index of the SpriteAnimNodes node whose position is handed to the footstep animation.
    /// </summary>
    const int StepNodeID = 0;
    
    /// <summary>
    /// When false, RandomDelay returns without pausing the animation.
    /// </summary>
    [ReadOnly] public bool useDelays = true;

	void Awake()
	{
		// Requires a parent; each lookup searches the parent and all its descendants, this object
		// included, and keeps the first match.
		GameObject parentGameObject = transform.parent.gameObject;
		characterSpriteRenderer = parentGameObject.GetComponentInChildren<SpriteRenderer>();
		footstepSounds = parentGameObject.GetComponentInChildren<AC.FootstepSounds>();
		footstepAnimations = parentGameObject.GetComponentInChildren<CharacterFootstepAnimations>();
		characterAnimNodes = parentGameObject.GetComponentInChildren<SpriteAnimNodes>();
	}

	public void OnEnable()
	{
		spriteAnim = GetComponent<SpriteAnim>();
		
		Transform parent = this.transform.parent;
		if (parent != null)
		{
			character = parent.GetComponent<AC.Char>();
			// True only when the parent's Char is an AC.Player; a parent without a Char leaves
			// character null and isPlayer false.
			isPlayer = character as AC.Player != null;
		}

		// Handlers are added on every enable and removed in OnDisable, so enable and disable
		// cycles do not stack subscriptions.
		AC.KickStarter.eventManager.OnEnterGameState += OnEnterGameState;
		AC.KickStarter.eventManager.OnCharacterSetPath += OnCharacterSetPath;
		AC.KickStarter.eventManager.OnCharacterEndPath += OnCharacterEndPath;
		AC.KickStarter.eventManager.OnPlayerStartControllerMove += OnPlayerStartControllerMove;
		AC.KickStarter.eventManager.OnPlayerStopControllerMove += OnPlayerStopControllerMove;
	}

	public void OnDisable()
	{
		// The event manager may already be destroyed during teardown; Unity's null check skips
		// unsubscribing then.
		if (AC.KickStarter.eventManager)
		{
			AC.KickStarter.eventManager.OnEnterGameState -= OnEnterGameState;
			AC.KickStarter.eventManager.OnCharacterSetPath -= OnCharacterSetPath;
			AC.KickStarter.eventManager.OnCharacterEndPath -= OnCharacterEndPath;
			AC.KickStarter.eventManager.OnPlayerStartControllerMove -= OnPlayerStartControllerMove;
			AC.KickStarter.eventManager.OnPlayerStopControllerMove -= OnPlayerStopControllerMove;
		}
	}

	private void OnCharacterSetPath(AC.Char movingCharacter, AC.Paths path)
	{
		CharacterStartMove(movingCharacter);
	}
	
	private void OnPlayerStartControllerMove(AC.Char movingCharacter)
	{
		CharacterStartMove(movingCharacter);
	}
	
	private void CharacterStartMove(AC.Char movingCharacter)
	{
		// These events fire for every character, so only moves of this object's own character turn
		// delays off.
		if(this.character == movingCharacter)
		{
			IgnoreDelays();
		}
	}

	private void OnCharacterEndPath(AC.Char stoppedCharacter, AC.Paths path)
	{
		CharacterStopMove(stoppedCharacter);
	}
	
	private void OnPlayerStopControllerMove(AC.Char movingCharacter)
	{
		CharacterStopMove(movingCharacter);
	}

	private void CharacterStopMove(AC.Char stoppedCharacter)
	{
		if (this.character == stoppedCharacter)
		{
			UseDelays();
		}
	}

	void OnEnterGameState(AC.GameState gamestate)
	{
		// Only the player reacts; for it, Cutscene turns delays off and any other state turns them
		// on again.
		if (!isPlayer) return;

		if (gamestate == AC.GameState.Cutscene)
		{
			IgnoreDelays();
		}
		else
		{
			UseDelays();
		}
	}

	public void DebugPrint(string s)
	{
		Debug.Log("AnimEvent: \"" + s + "\" called at: " + Time.time.ToString());
	}

	public void PlaySoundBase(UnityEngine.Object _Obj, float _VolModifier)
	{
	    // Searches the parent's hierarchy, or this object's when there is no parent, and takes the
	    // first AC.Sound whose type is SFX. An object that is not a clip gives a null _Clip.
	    AC.Sound target = (transform.parent != null ? transform.parent.gameObject : gameObject).GetComponentsInChildren<AC.Sound>().FirstOrDefault(sound => sound.soundType == AC.SoundType.SFX);
	    AudioClip _Clip = _Obj as AudioClip;
	    
		if (target != null)
		{
			// The relative volume is the value Volumes.GetVolume returns for this clip, multiplied
			// by the caller's modifier.
			target.ChangeRelativeVolume(Volumes.GetVolume(_Clip) * _VolModifier, 0);
			target.Play(_Clip);
		}
		else
		{
			Debug.Log("ERROR: Tried playing sound " + _Obj.name + " on non-existent AudioReceiver for " + name);
		}
	}
	
    public void PlaySound(AnimationEvent animEvent)
    {
	    // No sound plays while any running action list, in either the scene manager or the asset
	    // manager, is being skipped.
	    foreach(AC.ActiveList activeList in AC.KickStarter.actionListManager.activeLists)
	    {
		    if (activeList.actionList != null && activeList.actionList.isSkipping)
		    {
			    return;
		    }
	    }
	    
	    foreach(AC.ActiveList activeList in AC.KickStarter.actionListAssetManager.activeLists)
	    {
		    if (activeList.actionList != null && activeList.actionList.isSkipping)
		    {
			    return;
		    }
	    }

	    float volume = animEvent.floatParameter;
	    // An unset float parameter is 0, so anything up to 0.01 counts as full volume: 0 gives 1,
	    // while 0.5 stays 0.5.
	    if (volume <= 0.01f)
	    {
		    volume = 1;
	    }
	    PlaySoundBase(animEvent.objectReferenceParameter, volume);
    }

    public void ActionList(UnityEngine.Object _AL)
    {
	    AC.ActionListAsset actionListAsset = _AL as AC.ActionListAsset;
	    // Anything that is not an ActionListAsset is ignored.
	    if (actionListAsset)
	    {
		    actionListAsset.Interact();
	    }
    }

    public void Cutscene(string _AL)
    {
	    // Finds the object by exact name; if it is missing or has no AC.Cutscene, nothing runs.
	    GameObject cutsceneObject = GameObject.Find(_AL);
	    if (cutsceneObject)
	    {
		    AC.Cutscene cutscene = cutsceneObject.GetComponent<AC.Cutscene>();
		    if (cutscene)
		    {
			    cutscene.Interact();
		    }
	    }
    }

	public void PlaySoundScaled(UnityEngine.Object _Obj)
	{
		// Parent scale gets inherited and works in all cases except placing the player on an incorrectly scale GameObject
		float volume = 1;
		if (gameObject.transform.parent)
		{
			// Only the x scale is used; for example, a parent scaled to 0.8 plays at 0.8 of the
			// clip's volume.
			volume = gameObject.transform.parent.localScale.x;
		}
		
		PlaySoundBase(_Obj, volume);
	}

	public void PlaySoundEvent(SoundEvent soundEvent)
	{
		if (soundEvent == null) return;
		PlaySoundBase(soundEvent.Clip, soundEvent.Volume);
	}
	
	public void PlayRandomSoundEvent(RandomSoundEvent randomSoundEvent)
	{
		if (randomSoundEvent == null) return;
		// Picks one clip uniformly; an empty array yields a null clip.
		AudioClip randomClip = randomSoundEvent.Clips.GetRandomElement();
		PlaySoundBase(randomClip, randomSoundEvent.Volume);
	}

	public void FlipX(int _Value)
	{
		// Only 1 flips; any other value clears the flip.
		characterSpriteRenderer.flipX = _Value == 1;
	}

	public void FlipY(int _Value)
	{
		characterSpriteRenderer.flipY = _Value == 1;
	}

	public void FootstepSound(string _Value)
	{
		// The argument "forced", in any letter case, requests a forced footstep; any other string
		// does not.
		footstepSounds.PlayFootstep(_Value.Equals("forced", StringComparison.OrdinalIgnoreCase));
	}

    public void FootstepAnimation()
    {
        if (characterAnimNodes != null)
        {
        	// Attempt to fix footstep pushes only occurring after spriteAnim.Update() calls CheckEvents().
            StartCoroutine(WaitAndPlayFootstep());
        }
    }

    private IEnumerator WaitAndPlayFootstep()
    {
        // Waits one frame before reading the node position.
        yield return null;
        footstepAnimations.PlayFootstep(characterAnimNodes.GetPosition(StepNodeID));
    }

	public void RandomDelay(string value)
	{
		if (!useDelays) return;
		
		try
		{
			// Expects "min-max" in invariant-culture numbers; for example, "0.5-2" gives min 0.5
			// and max 2. Because '-' is the separator, negative bounds cannot be written. Fewer
			// than two parts or a bad number lands in the catch and is only logged.
			string[] values = value.Split('-', StringSplitOptions.RemoveEmptyEntries);
			float min = float.Parse(values[0], System.Globalization.CultureInfo.InvariantCulture);
			float max = float.Parse(values[1], System.Globalization.CultureInfo.InvariantCulture);
			delayRoutine = StartCoroutine(ResumeAfterDelay(min, max));
		}
		catch (Exception)
		{
			Debug.LogError("RandomDelay unreadable: " + value);
		}
	}

	public void IgnoreDelays()
	{
		// Cancels any pending pause, which resumes the animation, before blocking further delays.
		StopDelays();
		useDelays = false;
	}

	private void StopDelays()
	{
		if (delayRoutine == null)
		{
			return;
		}
		
		StopCoroutine(delayRoutine);
		spriteAnim.Resume();
		delayRoutine = null;
	}

	public void UseDelays()
	{
		// Only allows future delays; nothing is resumed or started here.
		useDelays = true;
	}

	private IEnumerator ResumeAfterDelay(float min, float max)
	{
		// Pauses first, then records the clip so that a clip change during the wait can be
		// detected.
		spriteAnim.Pause();
		AnimationClip clip = spriteAnim.CurrentClip;
		
		// Random.Range with floats includes both ends, so "1-1" waits exactly one second.
		float delay = UnityEngine.Random.Range(min, max);
		yield return new WaitForSeconds(delay);
		
		// If another clip started meanwhile, this routine leaves the animation as it is.
		if(clip == spriteAnim.CurrentClip)
			spriteAnim.Resume();
		
		delayRoutine = null;
	}
	
	public void HideShadow()
	{
		SetShadowVisibility(false);
	}
	
	public void ShowShadow()
	{
		SetShadowVisibility(true);
	}
	
	private void SetShadowVisibility(bool show)
	{
		
		// Searches this object and its descendants, not the parent. It matches renderers on
		// objects named Shadow in any letter case; only the renderer is toggled, and the object
		// stays active.
		SpriteRenderer[] renderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer spriteRenderer in renderers)
		{
			if (spriteRenderer.gameObject.name.Equals("Shadow", StringComparison.OrdinalIgnoreCase))
			{
				spriteRenderer.enabled = show;
			}
		}
	}
	
	public void DisableObject()
	{
		// Deactivating runs OnDisable, which removes the event subscriptions.
		gameObject.SetActive(false);
	}
}
