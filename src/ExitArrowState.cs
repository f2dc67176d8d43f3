/*
 * Keeps the single "ReturnArrow" menu in step with the ExitArrowMenu components currently
 * connected, sorted by navigation order from highest to lowest. The arrow is shown only when the
 * first of those menus is visible. A click on the arrow menu records that first menu before
 * raising ExitArrowClicked, so only that menu responds. Instance is set on enable and cleared on
 * disable.
 */
using AC;
using System.Linq;
using System.Collections.Generic;
using System;
using Action = System.Action;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using UnityEngine;

/// <summary>
/// Controls current state of the ExitArrow
/// Keeps track of current menus connected to ExitArrow
/// </summary>
public class ExitArrowState : MonoBehaviour {
    private Menu arrowMenu;
    /// <summary>
    /// Index 0 holds the menu with the highest NavigationOrder and is treated as the top-most.
    /// </summary>
    private List<ExitArrowMenu> activeMenus = new List<ExitArrowMenu>();
    private ExitArrowMenu clickedMenu;

    public event Action ExitArrowClicked;
    public static ExitArrowState Instance { get; private set; }

    public bool IsTopMostMenu(ExitArrowMenu thisMenu) {
        return clickedMenu == thisMenu;
    }


    void OnEnable() {
        Instance = this;
        arrowMenu = PlayerMenus.GetMenuWithName("ReturnArrow");
        KickStarter.eventManager.OnMenuElementClick += OnMenuElementClick;
    }

    void OnDisable() {
        Instance = null;
        if (KickStarter.eventManager) {
            KickStarter.eventManager.OnMenuElementClick -= OnMenuElementClick;
        }
    }

    void OnMenuElementClick(Menu _menu, MenuElement _element, int _slot, int buttonPressed) {
        if (_menu != arrowMenu)
            return;

        // Fixed before the event is raised, because the chosen menu's handler removes it from
        // activeMenus during the call. It is null when no menu is connected.
        clickedMenu = activeMenus.FirstOrDefault();
        ExitArrowClicked?.Invoke();
    }

    public void MenuEnabled(ExitArrowMenu menu) {
        // The list is re-sorted on each add, and OrderByDescending is stable, so menus with equal
        // order keep the order they were added in. For example, with orders 2 and 5 added, 5 comes
        // first. Adding the same menu twice lists it twice.
        activeMenus = activeMenus.Append(menu).OrderByDescending(x => x.NavigationOrder).ToList();
        UpdateArrowState();
    }

    public void MenuDisabled(ExitArrowMenu menu) {
        activeMenus.Remove(menu);
        UpdateArrowState();
    }

    public void UpdateArrowState() {
        // With an empty list the arrow is turned off.
        bool isActiveMenuEnabled = activeMenus.Count > 0 ? activeMenus[0].IsVisible : false;
        if (isActiveMenuEnabled) {
            arrowMenu.TurnOn();
        } else
            arrowMenu.TurnOff();
    }

    public Button GetArrowButton() {
        // The arrow button is taken to be the first element of the arrow menu.
        var menuButton = arrowMenu.elements[0] as MenuButton;
        return menuButton?.uiButton;
    }
}
