/*
 * Makes a CustomToggle that carries a Hotspot behave like that hotspot. Clicking the matching AC
 * menu element runs the hotspot's use interaction. With keyboard or controller input and an item
 * selected, the click runs an inventory interaction for that item instead. Dropping an item on the
 * toggle is detected by pairing AC's inventory select and deselect events: a select arms a flag,
 * and the next deselect runs the item's interaction if the toggle is highlighted. All three
 * handlers are subscribed in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using AC;

public class ToggleInvHandler : MonoBehaviour
{
    Hotspot hComponent;

    CustomToggle thisButton;

	/// <summary>
	/// This canvas identifies the AC menu whose clicks are handled here.
	/// </summary>
	[Info("This game object name MUST be same as AC toggle name", true)]
	public Canvas canvas;

    /// <summary>
    /// A selection sets this flag, so only a deselect that follows a selection can trigger an
    /// interaction.
    /// </summary>
    bool bCanDeselect = false;

    public bool AcceptsInventoryWhenUsingGamepad = true;

    public void OnInventorySelect(InvItem invItem)
    {
        bCanDeselect = true;
    }

    public void OnInventoryDeselect(InvItem invItem)
    {
        if (bCanDeselect)
        {
            bCanDeselect = false;

            if (thisButton.isHighlighted)
            {
                RunInventoryInteraction(invItem);

                thisButton.isHighlighted = false;
            }
        }
    }

    void RunInventoryInteraction(InvItem invItem)
    {
        // Without a hotspot nothing runs, not even the unhandled fallbacks.
        if (hComponent == null)
            return;

        if (hComponent != null)
        {
            if (hComponent.HasInventoryInteraction(invItem))
            {
                hComponent.RunInventoryInteraction(invItem);
                return;
            }
        }

        // Fallback order when the hotspot has no interaction for the item: the item's own
        // unhandled action list first, otherwise the inventory's shared unhandled hotspot list.
        if (invItem.unhandledActionList != null)
        {
            invItem.unhandledActionList.Interact();
        }
        else
        {
            KickStarter.runtimeInventory.unhandledHotspot.Interact();
        }
    }

    //! Choose normal interaction is inventory is not relevant
    public void OnMenuElementClick(AC.Menu _menu, AC.MenuElement _element, int _slot, int buttonPressed)
    {
        if (thisButton && hComponent)
        {
            if (_menu == KickStarter.playerMenus.GetMenuWithCanvas(canvas) && _element.title == thisButton.name)
            {
                
                // Clicks are ignored during a cutscene and on the tick AC marks to ignore menus.
                if (KickStarter.playerInput.bIgnoreMenuOneTick == false && KickStarter.stateHandler.gameState != GameState.Cutscene)
                {
                    // With mouse input, or with no selected item, the click runs the hotspot's use
                    // interaction instead.
                    if (AcceptsInventoryWhenUsingGamepad && KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController && KickStarter.runtimeInventory.SelectedItem != null)
                    {
                        RunInventoryInteraction(KickStarter.runtimeInventory.SelectedItem);
                    }
                    else
                    {
                        hComponent.RunUseInteraction(-1);
                    }
                }
            }
        }
    }
    
    private void OnEnable()
    {
        thisButton = GetComponent<CustomToggle>();

        hComponent = GetComponent<Hotspot>();

        KickStarter.eventManager.OnInventorySelect += OnInventorySelect;
        KickStarter.eventManager.OnInventoryDeselect += OnInventoryDeselect;

        KickStarter.eventManager.OnMenuElementClick += OnMenuElementClick;

    }

    private void OnDisable()
    {
        // The references are dropped here and fetched again in OnEnable.
        thisButton = null;
        hComponent = null;
        if (KickStarter.eventManager)
        {
            KickStarter.eventManager.OnInventorySelect -= OnInventorySelect;
            KickStarter.eventManager.OnInventoryDeselect -= OnInventoryDeselect;

            KickStarter.eventManager.OnMenuElementClick -= OnMenuElementClick;
        }
    }
}
