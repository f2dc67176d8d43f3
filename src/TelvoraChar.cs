/*
 * Extends an Adventure Creator character with speech portrait remapping, footstep trigger
 * registration, end-of-path footsteps and scene-default footstep sounds. OnEnable and OnDisable
 * add and remove the character from footstep triggers and pair the event subscriptions. AC's load
 * event re-registers the character, and the Footsteps load event reapplies default sounds, reverb
 * and footstep animations.
 */
using System.Linq;
using AC;
using UnityEngine;

[DefaultExecutionOrder(1)]
public class TelvoraChar : MonoBehaviour
{
	public ActionListAsset m_NotebookInquiry = null;
	public Cutscene m_NotebookInquiryCutscene = null;

	public ActionListAsset m_NotebookEnd = null;
	public Cutscene m_NotebookEndCutscene = null;
	
	[HideInInspector] public Button UnhandledHotspotInquiry = null;
	[HideInInspector] public bool UseUnhandledHotspotInquiry = false;

	/// <summary>
	/// Index of the expression whose portrait must be showing for PortraitVariations to apply.
	/// </summary>
	[HideInInspector] public int PortraitVariationBase;
	/// <summary>
	/// Read as pairs of expression indices: even entries are the expression to find, and odd
	/// entries are its replacement.
	/// </summary>
	[HideInInspector] public int[] PortraitVariations;

	[HideInInspector] public int AltPortraitVariationBase;
	[HideInInspector] public int[] AltPortraitVariations;

	public bool NoGreyedOutNotes;
	public bool NoHotspotInquiries;

	public Gender gender;

	public InteractionSource interactionSource;

	public string ProcessSpeech(string speech)
	{
		if (PortraitVariations.Length == 0 && AltPortraitVariations.Length == 0)
			return speech;

		var character = GetComponent<Char>();
		// Both tables run in turn, so the alternate table sees the output of the first.
		speech = MapPortraits(character, speech, PortraitVariationBase, PortraitVariations);
		speech = MapPortraits(character, speech, AltPortraitVariationBase, AltPortraitVariations);
		return speech;
	}

	private string MapPortraits(Char character, string speech, int portraitVariationBase, int[] portraitVariations)
	{
		var currentPortrait = character.portraitIcon.texture.name;
		var baseTextureName = character.expressions[portraitVariationBase].portraitIcon.texture.name;
		if (!character || currentPortrait != baseTextureName)
			return speech;

		// Only the first pair that changes the text applies. Example: with base 0 and pairs {2,
		// 5}, while expression 0's portrait shows, a tag naming expression 2's label becomes one
		// naming expression 5's label.
		for (var i = 0; i < portraitVariations.Length; i += 2)
		{
			var matchLabel = character.expressions[portraitVariations[i]].label;
			var newLabel = character.expressions[portraitVariations[i + 1]].label;

			var newSpeech = speech.Replace("[expression:" + matchLabel + "]", "[expression:" + newLabel + "]");
			if (newSpeech != speech)
				return newSpeech;
		}
		
		return speech;
	}

	void OnTeleport()
	{
		var cam = KickStarter.mainCamera.GetComponent<AC.CustomCamera2D>();
		if(GetComponent<Char>() == KickStarter.player && cam.targetIsPlayer)
		{
			cam.MoveCameraInstant();
			cam.MoveCameraInstant();
		}
	}

	void RefreshFootstepTriggers(bool _bAdd)
	{
		// Only characters with footstep sounds take part in footstep triggers.
		if (!gameObject.GetComponentInChildren<AC.FootstepSounds>())
			return;

		var footstepTriggers = FindObjectsOfType<FootstepTrigger>();

		if (footstepTriggers == null || footstepTriggers.Length == 0)
			return;

		foreach (var footstepTrigger in footstepTriggers)
		{
			AC_Trigger[] triggers = footstepTrigger.gameObject.GetComponents<AC_Trigger>();

			if (triggers == null || triggers.Length == 0)
				continue;

			foreach (var acTrigger in triggers)
			{
				if (!acTrigger || !acTrigger.autoAddCharacters)
					continue;
				
				// obsToDetect and lastFrameWithins are parallel lists, so each added object gets a
				// matching false entry, and removal deletes the entry at the same index. The
				// Contains check stops repeated adds from OnEnable and from loading from
				// duplicating the entry.
				if (_bAdd && !acTrigger.obsToDetect.Contains(gameObject))
				{
					acTrigger.obsToDetect.Add(gameObject);
					acTrigger.lastFrameWithins.Add(false);
				}
				else if (!_bAdd)
				{
					int index = acTrigger.obsToDetect.IndexOf(gameObject);
					if (index != -1)
					{
						acTrigger.obsToDetect.Remove(gameObject);
						acTrigger.lastFrameWithins.RemoveAt(index);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Receives every character's path end and acts on the character passed in, which is not
	/// necessarily this one.
	/// </summary>
	public void OnCharEndPath(AC.Char character, AC.Paths path)
	{
		// The implementation of play footsteps on end path from AC only plays footsteps
		// if the audio source is NOT playing. That's a problem if a character manages to
		// walk really quickly as they'd skip playing footsteps when arriving at their destination.
		// The random footstep selection also causes one of them to not play at all (and it
		// always returns the same one).
		
		// Let's fix these issue by playing footstep if not played in the last 250ms

		var footstepSounds = character.GetComponentInChildren<FootstepSounds>();

		if (footstepSounds)
		{
			var audioSource = footstepSounds.GetComponent<AudioSource>();
			if (audioSource)
			{
				// Example: a source playing at 0.1 seconds skips the step, while one at 0.4
				// seconds, or one that has stopped, plays it.
				if (!audioSource.isPlaying || audioSource.time > 0.25f)
				{
					footstepSounds.PlayFootstep(false);	
				}
			}
		}
	}

	private void OnFinishLoading()
	{
		RefreshFootstepTriggers(true);
	}

	void OnEnable()
    {
		RefreshFootstepTriggers(true);

		KickStarter.eventManager.OnCharacterEndPath += OnCharEndPath;
		KickStarter.eventManager.OnFinishLoading += OnFinishLoading;
		Footsteps.OnFinishLoading += LoadDefaultFootsteps;
		// Applied at once in case footstep data is already loaded. Otherwise the subscription
		// above applies it when loading finishes.
		LoadDefaultFootsteps();
	}

    void OnDisable()
    {
		RefreshFootstepTriggers(false);

		// The event manager can already be gone when the character is disabled during teardown.
		if (KickStarter.eventManager)
		{
			KickStarter.eventManager.OnCharacterEndPath -= OnCharEndPath;
			KickStarter.eventManager.OnFinishLoading -= OnFinishLoading;
		}
		
		Footsteps.OnFinishLoading -= LoadDefaultFootsteps;
	}

	public void LoadDefaultFootsteps()
	{
		if (!Footsteps.HasLoadedFootsteps()) return;

		var footstepSounds = gameObject.GetComponentInChildren<AC.FootstepSounds>();
		if (footstepSounds)
		{
			footstepSounds.footstepSounds = Footsteps.GetSoundsForType(FootstepSettings.SceneGroundType);

			var reverbFilter = footstepSounds.gameObject.GetComponent<AudioReverbFilter>();
			if (reverbFilter)
				reverbFilter.reverbPreset = FootstepSettings.SceneReverbPreset;
		}

		var footstepAnimations = gameObject.GetComponentInChildren<CharacterFootstepAnimations>();
		if(footstepAnimations)
		{
			footstepAnimations.AnimationsData = Footsteps.DefaultFootstepAnimations;
		}
	}
}
