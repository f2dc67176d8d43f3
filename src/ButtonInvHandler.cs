/*
 * Makes a UI button that carries a Hotspot act as a hotspot target for menu clicks and for held
 * inventory items. A click on the menu element whose title equals this object's name, in the menu
 * built on canvas, runs the hotspot's use interaction. On keyboard or controller with an item
 * held, it runs that item's interaction here instead. Deselecting a held item while this button is
 * highlighted also runs that item here. Components are fetched on enable before the three event
 * subscriptions, and released on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using AC;

public class ButtonInvHandler : MonoBehaviour
{
	
	// ?  Hotspot component that this button object refers to.
	private Hotspot hComponent;
	// ?  CustomButton component attached to this object.
	private CustomButton  thisButton;

	[Info("This game object name MUST be same as AC button name", true)]

	public Canvas canvas;	
	public bool AcceptsInventoryWhenUsingGamepad = true;


 
	// ?  Remembers whether an item was selected, so that a deselect can run the inventory interaction.
	private bool bCanDeselect = false;

	// ?  Method thats subscribed to inv select event
	public void OnInventorySelect( InvItem invItem )
	{
		// ?  Setting this var to true just in case an item is selected and you are triggering a deselect, we will be 
		//    sure to run the bellow method properly.
		bCanDeselect = true;
	}	
 
	// ?  Method thats subscribed to inv deselect event
	public void OnInventoryDeselect( InvItem invItem )
	{
		// ?  If we can deselect, meaning an item was selected and we now want to deselect it, 
		//    run the second part of the code.
		if (bCanDeselect)
		{
			// ?  Setting this var back to false, so when an item is not selected and you are triggering a deselect
			//    the below part of the method wont run.
			bCanDeselect = false;
			// isHighlighted comes from CustomButton's pointer enter and exit, so only the button
			// under the pointer takes the item. It is cleared afterwards so the button no longer
			// counts as hovered.
			if (thisButton.isHighlighted)
			{
				RunInventoryInteraction(invItem);
				thisButton.isHighlighted = false;
			}
		}
	}
	
	private void RunInventoryInteraction(InvItem invItem)
	{
		// The fallbacks run in order: this hotspot's interaction for the item, then the item's own
		// unhandled list, then the global unhandled-hotspot list.
		if (hComponent.HasInventoryInteraction (invItem))
		{
			hComponent.RunInventoryInteraction (invItem);
		}
		else if (invItem.unhandledActionList)
		{
			invItem.unhandledActionList.Interact();
		}
		else
		{
			KickStarter.runtimeInventory.unhandledHotspot.Interact();
		}
	}
	
	
 
	// ?  Method subscribed to element click event
	public void OnMenuElementClick(Menu _menu, MenuElement _element, int _slot, int buttonPressed)
	{
		// ?  Simple checks, if we have a button, if this object has a Hotspot attached and 
		//    the menu that has been clicked is the menu that contains this canvas.
		if (thisButton && hComponent && _menu == KickStarter.playerMenus.GetMenuWithCanvas(canvas) &&
			_element.title == name && !KickStarter.playerInput.bIgnoreMenuOneTick && 
			KickStarter.stateHandler.gameState != GameState.Cutscene)
		{
			// ?  These last checks are to make sure we are using gamepad controls and we have an item selected

			if (AcceptsInventoryWhenUsingGamepad && KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController
				&& KickStarter.runtimeInventory.SelectedItem != null)
			{
				RunInventoryInteraction(KickStarter.runtimeInventory.SelectedItem);
			}
			else 
			{
				hComponent.RunUseInteraction(-1);
			}
		}
	}
	
	private void OnEnable()
	{
		thisButton = GetComponent<CustomButton>();
		hComponent = GetComponent<Hotspot>();
		KickStarter.eventManager.OnInventorySelect += OnInventorySelect;
		KickStarter.eventManager.OnInventoryDeselect += OnInventoryDeselect;
		KickStarter.eventManager.OnMenuElementClick += OnMenuElementClick;
	}
 

	private void OnDisable()
	{
		thisButton = null;
		hComponent = null;
		// Unsubscribing is skipped when the event manager no longer exists.
		if(KickStarter.eventManager)
		{
			KickStarter.eventManager.OnInventorySelect -= OnInventorySelect;
			KickStarter.eventManager.OnInventoryDeselect -= OnInventoryDeselect;
			KickStarter.eventManager.OnMenuElementClick -= OnMenuElementClick;
		}
	}
}
