/*
 * Shows speaker portraits in the AC menu named Portraits: the player's on the left graphic, anyone
 * else's on the right. Speech start and stop events, or the public Show and Hide calls, set the
 * two enabled flags. Update then fades each CanvasGroup toward its flag every frame and turns the
 * menu off once both are fully transparent. Stopping is delayed by TimeOut, and any new speech or
 * show call cancels that pending stop. Portraits are tinted from a scene override or a brightened
 * player sprite colour.
 */
using UnityEngine;
using UnityEngine.UI;
using AC;
using System.Collections;
using System.Linq;
using HeathenEngineering;
using HeathenEngineering.UIX;
using Character = AC.Char;

public class Portraits : MonoBehaviour
{
	public CanvasGroup m_LeftPortraitRoot;
	public CanvasGroup m_RightPortraitRoot;
	
	[HideInInspector] public string CurrentLeftPortraitName;
	[HideInInspector] public string CurrentRightPortraitName;
	
	[HideInInspector] public bool LeftPortraitEnabled;
	[HideInInspector] public bool RightPortraitEnabled;

	/// <summary>
	/// Alpha per second: a fade in takes 1/8 s and a fade out 1/5 s.
	/// </summary>
	public const float FadeInSpeed = 8;
	public const float FadeOutSpeed = 5;
	public const float TimeOut = 0.1f;

	/// <summary>
	/// Looked up once by AssignPortraitVariables; the graphics are null if the named elements are
	/// not MenuGraphic.
	/// </summary>
	private Menu portraitMenu;
	private MenuGraphic leftPortrait;
	private MenuGraphic rightPortrait;

	private Character speakingCharacter;

	private void Start()
	{
		AssignPortraitVariables();
		// A step of -1 clamps to 0, so both sides start hidden.
		AddAlpha(m_LeftPortraitRoot, -1);
		AddAlpha(m_RightPortraitRoot, -1);
	}
	
	private void Update()
	{
		// This might be called before KickStarter is initialized
		if (!leftPortrait || !rightPortrait)
		{
			return;
		}

		float fadeInRate = FadeInSpeed * Time.deltaTime;
		float fadeOutRate = -FadeOutSpeed * Time.deltaTime;

		float leftMod = LeftPortraitEnabled ? fadeInRate : fadeOutRate;
		float rightMod = RightPortraitEnabled ? fadeInRate : fadeOutRate;
		
		AddAlpha(m_LeftPortraitRoot, leftMod);
		AddAlpha(m_RightPortraitRoot, rightMod);
		
		SetPortraitColor();

		// With a deltaTime of 0, as when time is paused, the menu is not turned off.
		if (Time.deltaTime > 0 && m_LeftPortraitRoot.alpha <= 0 && m_RightPortraitRoot.alpha <= 0)
		{
			portraitMenu.TurnOff();
		}
	}

	private void SetPortraitColor()
	{
		Player player = KickStarter.stateHandler.GetPlayerSystem() ? KickStarter.player : null;
		SpriteRenderer playerSpriteRenderer = player ? player.GetComponentInChildren<SpriteRenderer>() : null;
		
		if(PlayerMenus.ShouldIgnorePortraitTint())
		{
			leftPortrait.uiImage.color = Color.white;
			rightPortrait.uiImage.color = Color.white;
			return;
		}
		
		Color newColor;
		if (PortraitColorOverride.ExistsForScene())
		{
			newColor = PortraitColorOverride.GetColor();
		}
		else
		{
			// Without an override or a player sprite, the current tint stays.
			if (playerSpriteRenderer == null) return;
			newColor = playerSpriteRenderer.color;
			// For example, a sprite colour of (0.5, 0.6, 0.8) gives (0.55, 0.66, 0.88) at full
			// alpha.
			float colorMultiplier = 1.1f;
			newColor = new Color(
					newColor.r * colorMultiplier,
					newColor.g * colorMultiplier,
					newColor.b * colorMultiplier,
					1
				);
		}
		leftPortrait.uiImage.color = newColor;
		rightPortrait.uiImage.color = newColor;
	}

	private void AddAlpha(CanvasGroup group, float diff)
	{
		if (!group) return;
		group.alpha = Mathf.Clamp01(group.alpha + diff);
	}

	#region Tell from AC

	public void ShowPortraits()
	{
		AssignPortraitVariables();
		
		LeftPortraitEnabled = true;
		RightPortraitEnabled = true;
		
		portraitMenu.TurnOn();
		
		// Cancel delayed disabling
		StopAllCoroutines();
	}

	public void ShowPortraits(CursorIconBase leftPortrait, CursorIconBase rightPortrait = null)
	{
		ShowPortraits();
		SetLeftPortrait(leftPortrait);
		// With no right portrait given, the right side is enabled with its previous graphic.
		if (rightPortrait != null)
		{
			SetRightPortrait(rightPortrait);
		}
	}

	public void HidePortraits(bool instant = false)
	{
		// Cancel delayed disabling
		StopAllCoroutines();

		if (!leftPortrait || !rightPortrait) return;

		// An inactive object cannot start coroutines, so it is hidden at once instead.
		if (instant || !gameObject.activeSelf || !gameObject.activeInHierarchy)
		{
			LeftPortraitEnabled = false;
			RightPortraitEnabled = false;
			
			m_LeftPortraitRoot.alpha = 0;
			m_RightPortraitRoot.alpha = 0;
		}
		else
		{
			StartCoroutine(DisablePortraitDelayed(true));
			StartCoroutine(DisablePortraitDelayed(false));
		}
	}

	#endregion

	private void AssignPortraitVariables()
	{
		// The lookup runs only while the menu is still unassigned.
		if (portraitMenu) return;
		
		portraitMenu = PlayerMenus.GetMenuWithName("Portraits");
		leftPortrait = portraitMenu.GetElementWithName("PortraitLeft") as MenuGraphic;
		rightPortrait = portraitMenu.GetElementWithName("PortraitRight") as MenuGraphic;
	}

	private void OnStartSpeech(Speech speech, Character character, string speechText, int lineID)
	{
		// Background speech, a null speaker, or scene loading leaves the portraits untouched.
		if (speech.isBackground || character == null || KickStarter.sceneChanger.IsLoading()) return;

		AssignPortraitVariables();

		speakingCharacter = character;
		
		// Enable the appropriate portrait and immediately disable the other one
		if (speakingCharacter == KickStarter.player)
		{
			RightPortraitEnabled = false;
			m_RightPortraitRoot.alpha = 0;
			LeftPortraitEnabled = true;
			SetLeftPortrait(speech.GetActivePortrait());
		}
		else
		{
			LeftPortraitEnabled = false;
			m_LeftPortraitRoot.alpha = 0;
			RightPortraitEnabled = true;
			SetRightPortrait(speech.GetActivePortrait());
		}
		
		portraitMenu.TurnOn();
		StopAllCoroutines();
	}
	
	public void SetRightPortrait(CursorIconBase rightPortrait)
	{
		AssignPortraitVariables();
		// The graphic is replaced even if its texture is missing; only the stored name is skipped
		// then.
		this.rightPortrait.graphic = rightPortrait;
		if (this.rightPortrait.graphic.texture == null)
		{
			Debug.LogError("Missing portrait texture!");
			return;
		}
		CurrentRightPortraitName = this.rightPortrait.graphic.texture.name;
	}
	
	public void SetLeftPortrait(CursorIconBase leftPortrait)
	{
		AssignPortraitVariables();
		this.leftPortrait.graphic = leftPortrait;
		if (this.leftPortrait.graphic.texture == null)
		{
			Debug.LogError("Missing portrait texture!");
			return;
		}
		CurrentLeftPortraitName = this.leftPortrait.graphic.texture.name;
	}

	private void OnStopSpeech(Character character)
	{
		// Only the speaker of the last started line counts; IsPlayer picks the left side.
		if (!isActiveAndEnabled || speakingCharacter != character) return;

		StartCoroutine(DisablePortraitDelayed(character.IsPlayer));
	}

	private IEnumerator DisablePortraitDelayed(bool _bLeft)
	{
		yield return new WaitForSeconds(TimeOut);

		if(_bLeft)
		{
			// Update fades this side out afterwards.
			LeftPortraitEnabled = false;
		}
		else
		{
			RightPortraitEnabled = false;
		}
		
		yield return null;
	}

	public void Awake()
	{
		KickStarter.eventManager.OnStartSpeech += OnStartSpeech;
		KickStarter.eventManager.OnStopSpeech += OnStopSpeech;
	}

	public void OnDestroy()
	{
		if (KickStarter.eventManager)
		{
			KickStarter.eventManager.OnStartSpeech -= OnStartSpeech;
			KickStarter.eventManager.OnStopSpeech -= OnStopSpeech;
		}
	}
}
