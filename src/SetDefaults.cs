/*
 * Resets every option control under WindowRoot to its default when the Options menu's Defaults
 * button is clicked. The button is found on enable, and clicks are heard through the engine's menu
 * click event.
 */
using UnityEngine;

public class SetDefaults : MonoBehaviour
{
	public GameObject WindowRoot;
	AC.MenuButton defaultButton;

	void OnEnable()
	{
		defaultButton = AC.PlayerMenus.GetElementWithName("Options", "Defaults") as AC.MenuButton;
		AC.KickStarter.eventManager.OnMenuElementClick += OnClick;
	}

	void OnDisable()
	{
		// The event manager is checked first because, while objects are being destroyed, it may
		// already be gone.
		if (AC.KickStarter.eventManager)
		{
			AC.KickStarter.eventManager.OnMenuElementClick -= OnClick;
		}
	}

	void OnClick(AC.Menu _menu, AC.MenuElement _element, int _slot, int buttonpressed)
	{
		if (_element == defaultButton)
		{
			// GetComponentsInChildren without arguments skips inactive children, so settings on
			// hidden objects are not reset.
			OptionsSetting[] settings = WindowRoot.GetComponentsInChildren<OptionsSetting>();

			foreach (OptionsSetting setting in settings)
				setting.ResetToDefault();
		}
	}
}
