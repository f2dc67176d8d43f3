/*
 * Fades a dimming image in while any pause-type menu is open and out when they close. Menus that
 * pause the game are collected once in Start. Each Update then compares their visibility with the
 * last known state, sets a new target colour and end time on a change, and lerps the image toward
 * that target. The image is cleared during scene loads and in menu scenes.
 */
using System.Collections.Generic;
using System.Linq;
using AC;
using UnityEngine;
using UnityEngine.UI;

public class PausedBackground : MonoBehaviour
{
	public Image FadeImage;
	[Range(0, 1)]
	public float FadeTime;
	/// <summary>
	/// Used as the hidden colour and as the forced colour during loads and in menu scenes.
	/// </summary>
	readonly Color transparent = new(0, 0, 0, 0);
	
	bool isVisible;
	Color targetColor;
	Color fadedColor;
	float endTime;
	MenuCollection pauseMenus;

	#region Private methods

	private void Start()
	{
		// The image's colour as set up in the editor is kept as the fully faded-in colour, so the
		// dim strength is chosen there.
		fadedColor = FadeImage.color;
		var pauseMenuNames = KickStarter.menuManager.menus.Where(x => x.pauseWhenEnabled).Select(x => x.title).ToArray();
		pauseMenus = new MenuCollection(pauseMenuNames);
	}

	private void Update()
	{
		if (KickStarter.sceneChanger.IsLoading())
		{
			FadeImage.color = transparent;
			return;
		}
		// The stored flag is only toggled when visibility changes, so a fade restarts once per
		// open or close rather than every frame.
		if (isVisible != pauseMenus.IsAnyVisible())
		{
			isVisible = !isVisible;
			SetFadeTarget(isVisible);
		}
		if (KickStarter.sceneSettings.IsMenuScene())
		{
			FadeImage.color = transparent;
		}
		else
		{
			// This is the fraction of FadeTime already used. With FadeTime 0.5 and 0.25 seconds
			// left it is 0.5, and after the end time it clamps to 1. Because each frame lerps from
			// the current colour, the fade moves quicker than linear.
			float timeFraction = Mathf.Clamp(1 - ((endTime - Time.unscaledTime) / FadeTime), 0, 1);
			FadeImage.color = Color.Lerp(FadeImage.color, targetColor, timeFraction);
		}
		// Clicks are blocked only while the image is visibly present, so a faded-out overlay lets
		// input reach the menus below.
		FadeImage.raycastTarget = FadeImage.color.a > 0.001f;
	}

	private void SetFadeTarget(bool shouldBeVisible)
	{
		targetColor = shouldBeVisible ? fadedColor : transparent;
		endTime = Time.unscaledTime + FadeTime;
	}
	#endregion
	#region Public methods

	/// <summary>
	/// Marking the Pause menu as returning makes IsAnyVisible stop counting it, so the fade-out
	/// starts before that menu actually closes.
	/// </summary>
	public void SetPauseReturning()
	{
		PlayerMenus.GetMenuWithName("Pause").isReturning = true;
	}
	#endregion
	#region Private classes

	class MenuCollection
	{
		readonly List<Menu> menus = new();
		bool overrideHide = true;

		#region Constructors

		public MenuCollection(params string[] menuNames)
		{
			foreach (var menuName in menuNames)
			{
				menus.Add(PlayerMenus.GetMenuWithName(menuName));
			}
		}
		#endregion
		#region Public methods

		public bool IsAnyVisible()
		{
			
			if (overrideHide)
			{
				// A menu counts when it is enabled and is not the Pause menu on its way out, or
				// when it reports a long operation running regardless of whether it is enabled.
				return menus.Any(x => (x.IsEnabled() && !IsPauseReturning(x)) || x.isRunningLongOperation);
			}
			return false;
		}
		#endregion
		#region Private methods

		private static bool IsPauseReturning(Menu x)
		{
			return x.title == "Pause" && x.isReturning;
		}
		#endregion
	}
	#endregion
}
