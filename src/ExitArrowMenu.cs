/*
 * Registers a menu's canvas with the shared ExitArrowState so the single return arrow knows which
 * menus are open and closes the top one when clicked. Flags track the subscriptions to load events
 * and to the arrow click, so each is added once. The menu disconnects before a save is loaded and
 * reconnects afterwards, and it connects only once its UI has finished loading. Each connect
 * restyles the arrow button from OverrideSpriteStates, or from the states captured on the first
 * connect.
 */
using AC;
using DG.Tweening;
using Rewired.Utils.Libraries.TinyJson;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using UnityEngine;

/// <summary>
/// Controls when arrow appears and how it appears
/// Started off as simple subscript to saveEvents and editing the main inventory menu, but as we needed to control the arrow in other scenes, so modified for that
/// </summary>
public class ExitArrowMenu : MonoBehaviour {

    /// <summary>
    /// Optional sprite set copied onto the shared arrow button while this menu is connected; when
    /// null, the button's first-read states are put back.
    /// </summary>
    public OverrideSpriteStates OverrideSpriteStates;
    /// <summary>
    /// ExitArrowState reads this only for the highest-ordered active menu when deciding whether the
    /// arrow menu is on.
    /// </summary>
    public bool IsVisible = true;
    public int NavigationOrder { get { return thisMenu.navigationOrder; } }
    private OverrideSpriteStates originalSpriteState;
    private Menu thisMenu;

    /// <summary>
    /// Connect and disconnect do nothing until the menu has been found and its UI has loaded, so a
    /// load event that arrives earlier leaves the subscriptions unchanged.
    /// </summary>
    bool HasFinishedLoadingUI { get { return thisMenu != null && !thisMenu.IsLoadingUI; } }


    bool isSubscribedClickEvent = false;
    bool isSubscribedToSaveEvents = false;

    void OnEnable() {
        if (!isSubscribedToSaveEvents) {
            KickStarter.eventManager.OnBeforeLoading += OnBeforeLoading;
            KickStarter.eventManager.OnFinishLoading += OnFinishLoading;
            isSubscribedToSaveEvents = true;
        }

        // The menu lookup and the arrow connection need a live ExitArrowState; without one, this
        // enable only subscribes to load events.
        if (ExitArrowState.Instance != null) {
            thisMenu = KickStarter.playerMenus.GetMenuWithCanvas(GetComponent<Canvas>());
            ConnectWithArrowState();
        }
    }

    void OnDisable() {
        if (isSubscribedToSaveEvents) {
            KickStarter.eventManager.OnBeforeLoading -= OnBeforeLoading;
            KickStarter.eventManager.OnFinishLoading -= OnFinishLoading;
            isSubscribedToSaveEvents = false;
        }

        if (ExitArrowState.Instance != null) {
            DisconnectFromArrowState();
            thisMenu = null;
        }
    }

    void OnBeforeLoading(SaveFile _) {
        DisconnectFromArrowState();
    }

    void OnFinishLoading() {
        ConnectWithArrowState();
    }

    void ConnectWithArrowState() {
        if (!HasFinishedLoadingUI)
            return;

        if (!isSubscribedClickEvent) {
            ExitArrowState.Instance.ExitArrowClicked += OnExitArrowClicked;
            ExitArrowState.Instance.MenuEnabled(this);
            isSubscribedClickEvent = true;
        }

        SetReturnArrowSprites();
    }

    void DisconnectFromArrowState() {
        if (!HasFinishedLoadingUI)
            return;

        if (isSubscribedClickEvent) {
            ExitArrowState.Instance.ExitArrowClicked -= OnExitArrowClicked;
            ExitArrowState.Instance.MenuDisabled(this);
            isSubscribedClickEvent = false;
        }
    }

    void OnExitArrowClicked() {
        // Every connected menu receives the click, but only the one ExitArrowState picked as
        // top-most closes.
        if (!ExitArrowState.Instance.IsTopMostMenu(this))
            return;

        // Turns this menu off and removes it from the arrow's active list, which may hide the
        // arrow. It then clears the selected inventory item.
        thisMenu.TurnOff();
        DisconnectFromArrowState();
        KickStarter.runtimeInventory.SetNull(false);
    }

    void SetReturnArrowSprites()
    {
        Button arrowButton = ExitArrowState.Instance.GetArrowButton();

        // The button's states are captured once, on the first connect, so later overrides can be
        // undone.
        if (originalSpriteState == null)
            originalSpriteState = OverrideSpriteStates.ReadStates(arrowButton);

        if (OverrideSpriteStates != null)
            OverrideSpriteStates.CopyStates(arrowButton);
        else
            originalSpriteState.CopyStates(arrowButton);
    }

    public void HideArrow()
    {
        // A visibility change affects the arrow only if this menu is first in ExitArrowState's
        // ordered list.
        IsVisible = false;
        ExitArrowState.Instance.UpdateArrowState();
    }

    public void ShowArrow()
    {
        IsVisible = true;
        ExitArrowState.Instance.UpdateArrowState();
    }
}
