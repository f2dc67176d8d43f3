using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Clicking Tab goes to the field below. Shift+Tab goes to the one above.
/// </summary>
public class InputFieldNavigation : MonoBehaviour, ISelectHandler
{
	public Button SubmitButton;

	Selectable selectableOnRelease;
	bool waitForRelease = false;
	CustomInputField input;

	public void Start()
	{
		input = GetComponent<CustomInputField>();
	}

	public void Update()
	{
		if (AC.KickStarter.stateHandler.gameState == AC.GameState.Cutscene || AC.KickStarter.playerMenus.EventSystem.currentSelectedGameObject != gameObject)
		{
			return;
		}

		if(Input.GetKeyDown(KeyCode.Tab) && !waitForRelease)
		{
			var selectable = input.FindSelectableOnDown();

			if(Input.GetKey(KeyCode.LeftShift))
			{
				selectable = input.FindSelectableOnUp();
			}

			var inputField = selectable as CustomInputField;
			if(inputField != null)
			{
				inputField.ActivateInputField();
				inputField.Select();
			}
		}

		// Get direction pressed
		float verticalInput;
		verticalInput = AC.KickStarter.playerInput.InputGetAxis("UIVertical");
		bool isPressingVertical = Mathf.Abs(verticalInput) > 0;

		// act as ISelectableHandler.Select(), which doesn't exist for text input fields
		// because lack of available keys to wire to.
		// Press key: record that input field was just selected, and desired element to select next
		// Release key: select the selectable
		if (isPressingVertical)
		{
			if (waitForRelease == false)
			{
				selectableOnRelease = (verticalInput > 0f)
					? input.FindSelectableOnUp()
					: input.FindSelectableOnDown();

				waitForRelease = true;
			}
		}
		else if (!Input.GetKey(KeyCode.Tab))
		{
			if(waitForRelease)
			{
				if(selectableOnRelease != null)
				{
					// select and forget
					selectableOnRelease.Select();
					selectableOnRelease = null;
				}

				waitForRelease = false;
			}
		}

		if (AC.KickStarter.playerInput.InputGetButtonDown("UISubmit") 
			&& SubmitButton != null 
			&& AC.KickStarter.settingsManager.inputMethod != AC.InputMethod.KeyboardOrController)
		{
			SubmitButton.onClick.Invoke();
		}
	}

	public void OnSelect(BaseEventData eventData)
	{
		// If a textfield is selected whilst we had recorded the intention to move
		// axis with keyboard direction keys or tab key on release, forget that intention.
		selectableOnRelease = null;

		waitForRelease = true;
	}
}
