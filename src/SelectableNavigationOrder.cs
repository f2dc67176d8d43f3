/*
 * Turns keyboard and controller navigation on or off for every Selectable under this object.
 * Navigation is on only when NavigationOrder is at or above the menu system's current order and
 * input is keyboard or controller. The state is rechecked on late enable, on AC navigation-order
 * changes and on Rewired input-method changes. Disabling saves the first selectable's navigation
 * and blanks every selectable's navigation. Enabling writes the saved value back to all of them
 * and can select the first enabled one a frame later.
 */
using AC;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectableNavigationOrder : LateEnabledBehaviour
{
    public int NavigationOrder;
    public bool ForceSelectOnEnable;

    Selectable[] selectables;

    Navigation? savedNavigation;

    protected override void OnLateEnable()
    {
        // Children are gathered only on the first enable, so selectables added later are not
        // included.
        if (selectables == null)
        {
            selectables = GetComponentsInChildren<Selectable>();
        }

        KickStarter.eventManager.OnNavigationOrderChanged += OnNavigationOrderChanged;
        RewiredInputListener.InputMethodChanged += OnInputMethodChanged;

        UpdateNavigation();
    }

    protected override void OnLateDisable()
    {
        if (KickStarter.eventManager)
        {
            KickStarter.eventManager.OnNavigationOrderChanged -= OnNavigationOrderChanged;
        }

        RewiredInputListener.InputMethodChanged -= OnInputMethodChanged;
    }

    private void OnInputMethodChanged(InputMethod newMethod)
    {
        UpdateNavigation();
    }

    void OnNavigationOrderChanged(int newNavigationOrder)
    {
        UpdateNavigation();
    }

    public void UpdateNavigation()
    {
        if (selectables.Length == 0)
            return;

        // With a current order of 2, an order of 2 or 3 enables navigation, while 1 disables it.
        if (NavigationOrder >= KickStarter.playerMenus.currentNavigationOrder && KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController)
        {
            EnableNavigation();
        }
        else
        {
            DisableNavigation();
        }
    }

    private void EnableNavigation()
    {
        if (savedNavigation.HasValue)
        {
            foreach (Selectable s in selectables)
            {
                // Every selectable receives the first one's saved settings, so they all share one
                // mode and one set of explicit links.
                s.navigation = savedNavigation.Value;
            }
            savedNavigation = null;
        }

        if (ForceSelectOnEnable)
        {
            StartCoroutine(WaitAndSelect());
        }
    }

    IEnumerator WaitAndSelect()
    {
        yield return null;

        var s = selectables.FirstOrDefault(x => x.enabled);
        if (s != null)
        {
            EventSystem.current.SetSelectedGameObject(s.gameObject);
        }
    }

    private void DisableNavigation()
    {
        // The HasValue check stops a second disable from overwriting the saved settings with blank
        // ones.
        if (selectables != null && !savedNavigation.HasValue)
        {
            savedNavigation = selectables[0].navigation;
            foreach (Selectable s in selectables)
            {
                // A default Navigation has mode None, so navigation cannot reach these
                // selectables.
                s.navigation = new Navigation();
            }
        }
    }
}
