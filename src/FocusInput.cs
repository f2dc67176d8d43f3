/*
 * Gives keyboard focus to a text input field shortly after the field is enabled, but only when the
 * menu is not driven by keyboard or controller.
 */
using AC;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FocusInput : MonoBehaviour
{
	public InputField Input;

	public void OnEnable()
	{
		SetInputFocus();
	}

	private void SetInputFocus()
	{
		StartCoroutine(SetInputFocusAfterDelay());
	}

	private IEnumerator SetInputFocusAfterDelay()
	{
		// The delay is measured in real time, so it still runs out while the game is paused and
		// the time scale is zero. A coroutine is started on every enable, so re-enabling the
		// object repeats the delay.
		yield return new WaitForSecondsRealtime(0.5f);
		if (KickStarter.settingsManager.inputMethod != InputMethod.KeyboardOrController)
		{
			Input.ActivateInputField();
			Input.Select();
		}
	}
}
