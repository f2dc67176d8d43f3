/*
 * Drives the Options menu resolution picker and fullscreen toggle. OnEnable builds a list of
 * unique screen sizes and finds the menu elements, and Start selects the current screen size.
 * SetSelection shows the chosen size and shows Apply only when that size differs from the current
 * one. OnClick applies either the chosen size or a fullscreen change, and Update keeps the toggle
 * in step with the real fullscreen state.
 */
using UnityEngine;
using UnityEngine.UI;
using AC;
using System.Collections.Generic;
using System.Linq;

public class ResolutionSelection : HorizontalSelection, OptionsSetting
{
	public Text Text;
	MenuButton apply;
	MenuToggle fullscreen;
	List<GameResolution> resolutions;

	GameResolution currentGameResolution;
	bool fullscreenLastFrame;
	/// <summary>
	/// Holds the fullscreen state the toggle requested until the screen reports it, and is null
	/// when nothing is pending.
	/// </summary>
	bool? waitForFullscreen;

	protected override void OnEnable()
	{
		base.OnEnable();
		next = PlayerMenus.GetElementWithName("Options", "ResolutionRight") as MenuButton;
		previous = PlayerMenus.GetElementWithName("Options", "ResolutionLeft") as MenuButton;
		apply = PlayerMenus.GetElementWithName("Options", "ResolutionApply") as MenuButton;
		fullscreen = PlayerMenus.GetElementWithName("Options", "Fullscreen") as MenuToggle;

		resolutions = FilterResolutions(Screen.resolutions);
		selectionCount = resolutions.Count;
	}

	/// <summary>
	/// Keeps one entry per width and height, using the highest refresh rate seen. For example,
	/// 1920x1080 at 60 and at 144 becomes a single entry at 144. Entries stay in the order each
	/// size first appears.
	/// </summary>
	private List<GameResolution> FilterResolutions(Resolution[] allResolutions)
	{
		var gameResolutions = new List<GameResolution>();
		foreach (var resolution in allResolutions)
		{
			// SingleOrDefault cannot find two matches here, because a size is only added when no
			// entry already has it.
			var gr = gameResolutions.SingleOrDefault(x => x.SameSize(resolution));
			if (gr != null)
			{
				if (gr.RefreshRate < resolution.refreshRate)
				{
					gr.RefreshRate = resolution.refreshRate;
				}
			}
			else
			{
				gameResolutions.Add(new GameResolution(resolution));
			}
		}
		return gameResolutions;
	}

	public void Update()
	{
		if (!Application.isPlaying)
		{
			return;
		}
		// When the toggle changes, the requested state is recorded, because the real screen mode
		// may update a frame or more later.
		if (fullscreen.isOn != fullscreenLastFrame)
		{
			waitForFullscreen = fullscreen.isOn;
		}
		if (waitForFullscreen == Screen.fullScreen)
		{
			waitForFullscreen = null;
		}

		// With no request pending, the actual screen state wins, so fullscreen changes made
		// outside the menu are copied back onto the toggle.
		if (fullscreen.isOn != Screen.fullScreen && waitForFullscreen == null)
		{
			fullscreen.isOn = Screen.fullScreen;
		}

		fullscreenLastFrame = fullscreen.isOn;
	}

	protected override void Start()
	{
		base.Start();
		if (!Application.isPlaying)
		{
			return;
		}
		currentGameResolution = new GameResolution(Screen.width, Screen.height);
		SelectResolution(currentGameResolution);
		// Only FullScreenWindow counts as fullscreen here, and ApplyResolution also uses that
		// mode.
		fullscreen.isOn = Screen.fullScreenMode == FullScreenMode.FullScreenWindow;
		fullscreenLastFrame = fullscreen.isOn;
	}

	private void SelectResolution(GameResolution newResolution)
	{
		int findIndex = resolutions.FindIndex(x => x.SameSize(newResolution));
		SetSelection(findIndex);
	}

	protected override void SetSelection()
	{
		var res = resolutions[selectionIndex];
		Text.text = string.Format("{0} x {1}", res.Width, res.Height);
		// Apply is shown only when the displayed size differs from the applied size, and the
		// refresh rate is ignored.
		apply.IsVisible = !res.SameSize(currentGameResolution);
	}

	protected override void OnClick(Menu _menu, MenuElement _element, int _slot, int buttonpressed)
	{
		base.OnClick(_menu, _element, _slot, buttonpressed);
		if (_element == apply)
		{
			ApplyResolution(resolutions[selectionIndex]);
		}
		else if (_element == fullscreen && currentGameResolution != null)
		{
			ApplyResolution(currentGameResolution);
		}
	}

	private void ApplyResolution(GameResolution resolution)
	{
		var screenMode = fullscreen.isOn ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
		Screen.SetResolution(resolution.Width, resolution.Height, screenMode, resolution.RefreshRate);

		// Apply is hidden here because the new size becomes the current one, so the selection and
		// the applied size match.
		if (!currentGameResolution.SameSize(resolution))
		{
			apply.IsVisible = false;
		}
		currentGameResolution = resolution;

		try
		{
			// Focus moves to the element below Apply, because Apply may just have been hidden. Any
			// exception from this lookup is swallowed, so the resolution change stands either way.
			var nextSelectionOnApply = apply.uiButton.FindSelectableOnDown();
			if (nextSelectionOnApply != null)
			{
				KickStarter.playerMenus.EventSystem.SetSelectedGameObject(nextSelectionOnApply.gameObject);
			}
		}
		catch { }

	}

	/// <summary>
	/// The default is fullscreen at the last entry in the filtered list, which is applied right
	/// away rather than waiting for Apply.
	/// </summary>
	public void ResetToDefault()
	{
		fullscreen.isOn = true;
		var resolution = resolutions.Last();
		SelectResolution(resolution);
		ApplyResolution(resolution);
	}

}
