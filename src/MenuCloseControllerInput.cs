/*
 * Sets ExitArrowControllerInput.OtherMenuAbove while enabled. On UICancel in normal gameplay with
 * no controller-selected inventory, it calls InsteadOfMenuClose if set, else turns off the AC menu
 * that owns the parent canvas.
 */
using UnityEngine;

public class MenuCloseControllerInput : MonoBehaviour
{
	public CallAL InsteadOfMenuClose;

	void OnEnable()
	{
		ExitArrowControllerInput.OtherMenuAbove = true;
	}

	void OnDisable()
	{
		ExitArrowControllerInput.OtherMenuAbove = false;
	}

	void Update()
	{
		if(AC.KickStarter.playerInput.InputGetButtonDown("UICancel", false) && AC.KickStarter.stateHandler.gameState == AC.GameState.Normal && !AC.KickStarter.runtimeInventory.HasControllerSelectedInventory)
		{
			if(InsteadOfMenuClose != null)
			{
				InsteadOfMenuClose.Call("Controller close");
			}
			else
			{
				var menu = AC.KickStarter.playerMenus.GetMenuWithCanvas(GetComponentInParent<Canvas>());
				menu.TurnOff();
			}
		}
	}
}
