using UnityEngine;
using UnityEngine.UI;
using AC;

public class ControllerPageFlip : MonoBehaviour
{
	public string menuName;
	public PageFlipMethod flipMethod;

	[Header("Left/Right")]
	public string leftButtonName;
	public string rightButtonName;

	[Header("Iterate list")]
	public string[] buttonList;
	public bool goToFirstOnFirstInput;

	Menu menu;
	readonly float deadzone = .3f;
	bool waitForReturn;
	int buttonIndex = 0;
	bool justOpened;

	public void Start()
	{
		// Get menu by finding the canvas parent
		menu = KickStarter.playerMenus.GetMenuWithCanvas(GetComponentInParent<Canvas>());
	}

	public void OnEnable()
	{
		buttonIndex = 0;
		justOpened = true;
	}

	void Update()
	{
		if (KickStarter.stateHandler.gameState == GameState.Paused)
		{
			return;
		}
		float input = KickStarter.playerInput.InputGetAxis("UIPageFlip");
		if (!useOnlyBumpers)
		{
			input += KickStarter.playerInput.InputGetAxis("UIHorizontal");
		}

		if (waitForReturn)
		{
			// wait for input to return to neutral before page flipping again
			waitForReturn = Mathf.Abs(input) > deadzone;
		}
		else if (input > deadzone)
		{
			RightFlip();
			waitForReturn = true;
		}
		else if (input < -deadzone)
		{
			LeftFlip();
			waitForReturn = true;
		}
	}

	void LeftFlip()
	{
		Flip(leftButtonName, -1);
	}

	void RightFlip()
	{
		Flip(rightButtonName, +1);
	}

	void Flip(string buttonName, int indexChange)
	{
		MenuElement button;
		if (flipMethod == PageFlipMethod.LeftRight)
		{
			button = menu.GetElementWithName(buttonName);
		}
		else {
			button = menu.GetElementWithName(GetButtonName(indexChange));
		}

		if (button.IsVisible && button.IsNavigateable)
		{
			button.dontSaveLastClickedOnNextClick = true;

			button.ProcessClick(menu, 0, MouseState.SingleClick);
			
			// Simulate an AC menu click, otherwise the menu goes back to the
			// last remembered hotspot menu element instead of the current one.
			KickStarter.playerMenus.FindFirstSelectedElement(null);
		}
	}

	public bool useOnlyBumpers;

	string GetButtonName(int indexChange)
	{
		// first input on menu always shows first created page
		if (justOpened && goToFirstOnFirstInput)
		{
			justOpened = false;

			return buttonList[0];
		}
		buttonIndex = (buttonIndex + buttonList.Length + indexChange) % buttonList.Length;

		return buttonList[buttonIndex];
	}

	public enum PageFlipMethod
	{
		LeftRight,
		IterateList
	}
}
