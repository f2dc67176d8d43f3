/*
 * Runs InputChanged whenever Rewired reports a new input method while enabled. It also runs once
 * on enable with the current AC setting, so subclasses start in the right state.
 */
using UnityEngine;
using AC;

public abstract class OnSpecificInputMethod : MonoBehaviour
{
	protected abstract void InputChanged(InputMethod inputMethod);

	protected virtual void OnEnable()
	{
		RewiredInputListener.InputMethodChanged += InputChanged;
		InputChanged(KickStarter.settingsManager.inputMethod);
	}

	protected virtual void OnDisable()
	{
		RewiredInputListener.InputMethodChanged -= InputChanged;
	}
}
