/*
 * Keeps an Options menu toggle, the NoSpeechTimeout global variable and the speech manager's
 * displayForever flag in step. The toggle is found in OnEnable and loaded from the variable in
 * Start. Later clicks and resets go through SetValue, which writes all three.
 */
using UnityEngine;

public class SetNoSpeechTimeout : MonoBehaviour, OptionsSetting
{
	AC.MenuToggle toggle;
	AC.GVar speechTimeoutVar;

	void RefreshString()
	{
	}

	public void OnInputChanged(AC.InputMethod newMethod)
	{
		RefreshString();
	}

	void OnEnable()
	{
		toggle = AC.PlayerMenus.GetElementWithName("Options", "NoSpeechTimeout") as AC.MenuToggle;
		AC.KickStarter.eventManager.OnMenuElementClick += OnClick;
		// This static event is unsubscribed in OnDisable, so a disabled object stops hearing
		// input-method changes.
		RewiredInputListener.InputMethodChanged += OnInputChanged;
		RefreshString();
	}

	void OnDisable()
	{
		if (AC.KickStarter.eventManager)
		{
			AC.KickStarter.eventManager.OnMenuElementClick -= OnClick;
		}

		RewiredInputListener.InputMethodChanged -= OnInputChanged;
	}

	void Start()
	{
		speechTimeoutVar = AC.GlobalVariables.GetVariable("NoSpeechTimeout");
		// Runs after OnEnable has found the toggle, so the toggle exists here.
		toggle.isOn = speechTimeoutVar.BooleanValue;
	}

	void OnClick(AC.Menu _menu, AC.MenuElement _element, int _slot, int buttonpressed)
	{
		if (_element == toggle)
		{
			SetValue(toggle.isOn);
		}
	}

	void SetValue(bool noSpeechTimeout)
	{
		toggle.isOn = noSpeechTimeout;
		AC.GlobalVariables.SetBooleanValue(speechTimeoutVar.id, noSpeechTimeout);
		// displayForever is read back from the variable just written, so it always matches the
		// stored value.
		AC.KickStarter.speechManager.displayForever = speechTimeoutVar.BooleanValue;
	}

	/// <summary>
	/// The default is false. SetDefaults calls this through the OptionsSetting interface.
	/// </summary>
	public void ResetToDefault()
	{
		SetValue(false);
	}
}
