/*
 * Links a CustomInputField to an AC global variable in both directions. Each edit passes through
 * every EditInputCallback on the object in component order, is written back to the field if
 * changed, then stored in the variable. CallOnEdit may fire after that. LoadText pushes the
 * variable into the field on Start, on re-enable and after a load finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AC;

[RequireComponent(typeof(CustomInputField))]
public class InputToVariable : MonoBehaviour
{
	public VariableConnection VariableConnection;

	[Header("Callback")]
	public CallAL CallOnEdit;

	// do not fire callback or action on changes for this frame
	bool ignoreEdits, ignoreCallbacks;
	readonly List<EditInputCallback> editCallbacks = new List<EditInputCallback>();

	GVar variable;
	CustomInputField _inputField;
	UnityEngine.Events.UnityAction<string> _changeAction;

	void Start()
	{
		_changeAction = (string a) => {
			InputUpdate();
		};

		_inputField = GetComponent<CustomInputField>();
		_inputField.onValueChanged.AddListener(_changeAction);
		// Closing the virtual keyboard runs the update again, now with the keyboard hidden, so
		// CallOnEdit fires for text typed on it.
		_inputField.VirtualKeyboardClosed += InputUpdate;
		
		editCallbacks.AddRange(GetComponents<EditInputCallback>());

		variable = VariableConnection.GetVariable();
		KickStarter.eventManager.OnFinishLoading += LoadText;
		LoadText();
	}

	void OnEnable()
	{
		// Fix issue with OnEnable being called BEFORE Start, when component was added after instantiating
		if (_inputField != null)
		{
			LoadText();
		}
	}

	void OnDestroy()
	{
		if (KickStarter.eventManager)
		{
			KickStarter.eventManager.OnFinishLoading -= LoadText;
		}

		// A null action means Start never ran, so no listener was registered.
		if (_changeAction == null)
		{
			return;
		}
		_inputField.onValueChanged.RemoveListener(_changeAction);
		_inputField.VirtualKeyboardClosed -= InputUpdate;
	}

	void InputUpdate()
	{
		if(ignoreEdits)
		{
			return;
		}
		// Writing the edited text back can raise the change event again. The flag makes that
		// nested call return at once.
		ignoreEdits = true;
		var editedString = _inputField.text;
		foreach (var cb in editCallbacks)
		{
			editedString = cb.OnInputChanged(editedString);
		}
		if (_inputField.text != editedString)
		{
			_inputField.text = editedString;
		}
		ignoreEdits = false;

		variable.SetStringValue(editedString);
		// The variable is still set while the virtual keyboard is open; only the callback waits.
		if (CallOnEdit != null && !ignoreCallbacks && !_inputField.IsShowingVirtualKeyboard)
		{
			CallOnEdit.Call("Input changed");
		}
	}

	public void LoadText()
	{
		var variableString = variable.TextValue;
		// The change raised by loading stores the variable without calling CallOnEdit.
		ignoreCallbacks = true;
		_inputField.text = variableString;
		ignoreCallbacks = false;
	}
}
