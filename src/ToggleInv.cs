/*
 * Controls the inventory bag button and the Inventory menu that it opens, reacting to KickStarter
 * events for clicks, menus turning on or off, game-state changes, variable uploads, item selection
 * and input-method changes. Static entry points reach the single instance through the InGame
 * menu's InvButton element and do nothing when that button has no ToggleInv. The nested
 * InventoryState records why the menu is open (the player or a notebook dialog), whether the bag
 * is held up, and whether it is kept disabled; EnableInv uses these flags to reopen the menu after
 * a cutscene or pause. The bag sprite also serves as state: SetBagState sets the sprite, colors
 * and selected-item panel, and other methods compare the sprite with sprBagDisabled. Handlers are
 * added in OnEnable and removed in OnDisable, except OnFinishLoading, which is subscribed from
 * Awake until OnDestroy.
 */
using AC;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

//--------------------------------------
// UI Manager
//--------------------------------------

public class ToggleInv : MonoBehaviour
{
    //--------------------------------------
    // Fields
    //--------------------------------------

    public Button thisButton;
    public ControllerButtonIcon controllerButton;
    public SelectedInv selectedInventory;
    public Sprite sprBagOpen;
    public Sprite sprBagClosed;
    public Sprite sprBagDisabled;
    public AudioClip m_BagOpenSound;
    public AudioClip m_BagCloseSound;
    /// <summary>
    /// Both blocks are rebuilt in Awake, so any serialized values are replaced.
    /// </summary>
    [HideInInspector] public ColorBlock NormalBlock;
    [HideInInspector] public ColorBlock DisabledBlock;
    private readonly InventoryState inventoryState = new InventoryState();
    /// <summary>
    /// Yielded by DisableInv and EnableInv between their first and second steps.
    /// </summary>
    private float ICON_TOGGLE_DELAY = 0.1f;
    /// <summary>
    /// True while this component has switched movement off for an open inventory on a controller;
    /// UpdateControllerInputBeforeChange acts only when the movement system setting differs from
    /// this flag.
    /// </summary>
    private bool inventoryBlockedMovement;

    private static MenuButton InventoryMenuButton() => PlayerMenus.GetElementWithName("InGame", "InvButton") as MenuButton;
    private static bool IsUsingController => KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController;
    private static Menu GetInventoryMenu() => PlayerMenus.GetMenuWithName("Inventory");

    /// <summary>
    /// Returns null when the InGame menu has no InvButton or that element has no linked UI button,
    /// and each caller here checks for that.
    /// </summary>
    private static ToggleInv GetInstance()
    {
        MenuButton button = InventoryMenuButton();
        if (button != null && button.uiButton)
        {
            return button.uiButton.GetComponent<ToggleInv>();
        }

        return null;
    }

    public static void LockInvUntilControlResumed()
    {
        if (Notebook.IsNotebookVisible() && Notebook.IsInDialog)
        {
            Notebook.GetInstance().ShowAfterCutscene();
        }

        var inv = GetInstance();

        if (inv)
        {
            // While this is set, OnEnterGameState leaves the bag up in any non-Normal state except
            // Paused, until ResetInvLock runs or the state returns to Normal.
            inv.inventoryState.ForceKeepUp = true;
        }
    }

    public static void OnNotebookDialogStart()
    {
        var inv = GetInstance();

        if (!inv)
        {
            return;
        }

        inv.inventoryState.NotebookDialogStarted();

        // On a controller, the open menu is closed for the dialog; with other input,
        // NotebookDialogStarted has already marked it as opened by the notebook so that it can be
        // reopened.
        if (IsUsingController && inv.IsInventoryOpen())
        {
            inv.ClickInventoryToggle();
        }
    }

    public static void OnNotebookDialogEnd()
    {
        var inv = GetInstance();

        if (!inv)
        {
            return;
        }

        inv.inventoryState.NotebookDialogEnded();
    }

    public static void ResetInvLock()
    {
        var inv = GetInstance();
        // Read before the flag is cleared, because its old value decides the step below.
        var wasInvForceKeptUp = inv && inv.inventoryState.ForceKeepUp;

        if (inv)
        {
            inv.inventoryState.ForceKeepUp = false;
        }

        // A state change that the lock suppressed is applied now; for example, a cutscene that
        // started under the lock disables the bag once the lock is released.
        if (wasInvForceKeptUp && KickStarter.stateHandler.gameState != GameState.Normal)
        {
            inv.OnEnterGameState(KickStarter.stateHandler.gameState);
        }

        if (Notebook.IsInDialog)
        {
            Notebook.GetInstance().HideUntilCutsceneFinished();
        }
    }

    //--------------------------------------
    // Events
    //--------------------------------------

    private void OnMenuElementClick(Menu menu, MenuElement menuElement, int slot, int buttonPressed)
    {
        // While IsInvDisabled holds, clicks on the bag are ignored.
        if (inventoryState.KeepInventoryDisabled)
            return;

        MenuButton button = menuElement as MenuButton;

        // OnMenuElementClick fires for every menu element, so only this component's own button
        // toggles the bag.
        if (button != null && button.uiButton == thisButton)
        {
            PlayerInitiatedInventoryToggle();
        }
    }

    private void PlayerInitiatedInventoryToggle()
    {
        // The argument is the state the menu is about to reach, so opening sets isOpenByPlayer and
        // closing clears both reasons.
        inventoryState.PlayerClickedBag(!IsInventoryOpen());

        ClickInventoryToggle();
    }

    public void ClickInventoryToggle()
    {
        Menu menu = GetInventoryMenu();

        // check for null and prevent overriding the keyboard when there is a dialog 
        if (menu == null || KickStarter.stateHandler.gameState == GameState.DialogOptions)
        {
            return;
        }

        Utility.TutorialTrigger("TutorialInvToggle");

        if (!IsInventoryOpen())
        {
            menu.TurnOn(true, 0f);

            SetBagState(sprBagOpen);
            KickStarter.sceneSettings.defaultSound.ChangeRelativeVolume(0.7f, 0f);
            KickStarter.sceneSettings.PlayDefaultSound(m_BagOpenSound, false);
        }
        else
        {
            menu.TurnOff(true, 0f);
            // Clears the UI selection so that no element of the closed menu stays selected.
            KickStarter.playerMenus.SelectUIElement(null);

            // While an item is still held, the sprite is left unchanged; OnInventoryDeselect sets
            // it to closed later if the menu is off.
            if (KickStarter.runtimeInventory.SelectedItem == null)
            {
                SetBagState(sprBagClosed);
            }

            KickStarter.sceneSettings.defaultSound.ChangeRelativeVolume(0.2f, 0f);
            KickStarter.sceneSettings.PlayDefaultSound(m_BagCloseSound, false);
        }
    }

    private bool IsInventoryOpen() => GetInventoryMenu().IsOn();

    //--------------------------------------
    // Update
    //--------------------------------------

    private void Update()
    {
        // Toggling by key and closing by aim work only in the Normal state.
        if (KickStarter.stateHandler.gameState != GameState.Normal)
            return;

        if (!inventoryState.KeepInventoryDisabled && KickStarter.playerInput.InputGetButtonDown("Inventory") && CanOpenInventory())
        {
            // Opening by key needs the bag button to be visible and at least one item in the
            // inventory.
            if (InventoryMenuButton().IsVisible && KickStarter.runtimeInventory.localItems.Count > 0)
            {
                // Called with the state the menu is about to enter, so movement is switched before
                // the toggle happens.
                UpdateControllerInputBeforeChange(!IsInventoryOpen());
                PlayerInitiatedInventoryToggle();
            }
        }

        // On a controller, any aim input while the menu is open and scene highlights are shown
        // closes the menu.
        if (IsUsingController && IsInventoryOpen() && !PlayerMenus.AreSceneHighlightsHidden() && ControllerAiming.GetAim() != Vector2.zero)
        {
            ClickInventoryToggle();
        }
    }

    private bool CanOpenInventory()
    {
        // Any other input method always allows opening.
        if (KickStarter.settingsManager.inputMethod != InputMethod.MouseAndKeyboard)
        {
            return true;
        }

        // Disable inventory if the text input field is focused
        InputField inputField = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject?.GetComponent<InputField>();
        // True when nothing is selected, when the selected object has no InputField, or when that
        // field is not focused.
        return inputField == null || !inputField.isFocused;
    }

    private void UpdateControllerInputBeforeChange(bool inventoryEnabled)
    {
        // Movement is blocked only when a controller is in use and the inventory is opening; mouse
        // input or closing gives false, which turns movement back on.
        bool isControllerMode = IsUsingController & inventoryEnabled;

        // update movement and free look
        if (KickStarter.stateHandler.GetMovementSystem() != inventoryBlockedMovement)
        {
            // A pending walk to a hotspot is stopped before the movement system is switched.
            if (KickStarter.stateHandler.gameState == GameState.Normal)
                KickStarter.playerInteraction.StopMovingToHotspot(); // prevent walking to look at items while in inventory

            KickStarter.stateHandler.SetMovementSystem(!isControllerMode);
            inventoryBlockedMovement = isControllerMode;
        }
    }


    private void OnMenuTurnOff(Menu menu, bool isInstant)
    {
        // When the InGame menu turns off, the bag is disabled; during a pause the open reasons are
        // kept so EnableInv can reopen the menu afterwards, and otherwise they are cleared.
        if (menu == PlayerMenus.GetMenuWithName("InGame"))
        {
            SetBagState(sprBagDisabled);

            if (KickStarter.stateHandler.gameState != GameState.Paused)
            {
                inventoryState.ClearInventoryState();
            }
        }
        else if (menu == PlayerMenus.GetMenuWithName("Inventory"))
        {
            // Closing the inventory turns movement back on.
            UpdateControllerInputBeforeChange(false);
            // Set explicitly because UpdateControllerInputBeforeChange updates the flag only when
            // the movement setting differs from it.
            inventoryBlockedMovement = false;
        }
    }

    private void OnMenuTurnOn(Menu menu, bool isInstant)
    {
        if (menu != PlayerMenus.GetMenuWithName("InGame"))
            return;

        // Modify where the bag icon is to account for mobile rendering
        RectTransform thisRect = thisButton.GetComponent<RectTransform>();
        // Example: on a mobile build with a 40-pixel-wide sprite, offsetMin.x = 6 + 29 = 35 and
        // offsetMax.x = 6 + 40 + 29 = 75, so the rect stays exactly as wide as the sprite.
        int mobileOffset = Utility.IsMobileBuild() ? 29 : 0;
        Vector2 bagIconSize = thisButton.image.sprite.rect.size;
        int defaultOffset = 6;
        thisRect.offsetMax = new Vector2(defaultOffset + bagIconSize.x + mobileOffset, thisRect.offsetMax.y);
        thisRect.offsetMin = new Vector2(defaultOffset + mobileOffset, thisRect.offsetMin.y);
        // Applies the new offsets now, before RefreshOrgOffset reads the rect.
        thisRect.ForceUpdateRectTransforms();
        thisButton.GetComponent<AutoAlignAspect>().RefreshOrgOffset();
    }

    //--------------------------------------
    // Initialize
    //--------------------------------------

    public void Awake()
    {
        // Alpha is 0.5 in every state, so a disabled bag looks the same whether it is hovered,
        // pressed or selected.
        Color opaqueColor = new Color(1f, 1f, 1f, 0.5f);

        DisabledBlock = new ColorBlock()
        {
            normalColor = opaqueColor,
            pressedColor = opaqueColor,
            selectedColor = opaqueColor,
            disabledColor = opaqueColor,
            highlightedColor = opaqueColor,
            colorMultiplier = 1f
        };

        // Alpha is 0.7 for the enabled bag; UpdateControllerButtonAlpha also reads these alphas.
        Color almostOpaqueColor = new Color(1f, 1f, 1f, 0.7f);

        NormalBlock = new ColorBlock()
        {
            normalColor = almostOpaqueColor,
            pressedColor = almostOpaqueColor,
            selectedColor = almostOpaqueColor,
            disabledColor = almostOpaqueColor,
            highlightedColor = almostOpaqueColor,
            colorMultiplier = 1f
        };

        // Subscribed in Awake rather than OnEnable, so the open reasons are cleared after loading
        // even while this object is inactive.
        KickStarter.eventManager.OnFinishLoading += ResetInventoryState;
    }

    private void OnDestroy()
    {
        // A destroyed event manager also compares as false here, so unsubscribing is skipped in
        // that case.
        if (KickStarter.eventManager)
        {
            KickStarter.eventManager.OnFinishLoading -= ResetInventoryState;
        }
    }

    public static void DisableInventory()
    {
        var inv = GetInstance();

        // A coroutine cannot start on an inactive object, so nothing happens when the object is
        // inactive.
        if (inv != null && inv.gameObject.activeInHierarchy)
        {
            inv.StartCoroutine(inv.DisableInv());
        }
    }

    public IEnumerator DisableInv()
    {
        MenuButton button = InventoryMenuButton();

        if (button)
        {
            // The cursor change is turned off before the delay; the sprite and menu change after
            // it.
            button.changeCursor = false;
        }

        yield return ICON_TOGGLE_DELAY;

        Menu menu = GetInventoryMenu();

        SetBagState(sprBagDisabled);
        menu.TurnOff(true, 0f);

        button.IsVisible = false;

        // Only when IsInvInvisible is set does the button also become fully transparent and stop
        // taking raycasts; EnableInv undoes both.
        if (button && button.uiButton && GlobalVariables.GetBooleanValue("IsInvInvisible"))
        {
            button.uiButton.GetComponent<CanvasGroup>().alpha = 0f;

            Image image = button.uiButton.GetComponent<Image>();

            if (image)
            {
                image.raycastTarget = false;
            }
        }
    }

    public static void EnableInventory()
    {
        var inv = GetInstance();

        if (inv != null && inv.gameObject.activeInHierarchy)
        {
            inv.StartCoroutine(inv.EnableInv());
        }
    }

    public IEnumerator EnableInv()
    {
        MenuButton button = InventoryMenuButton();

        if (button)
        {
            button.changeCursor = true;

            if (button.uiButton)
            {
                // Alpha 0 marks the hiding that DisableInv does for IsInvInvisible, so the button
                // is shown again only in that case.
                if (button.uiButton.GetComponent<CanvasGroup>().alpha == 0f)
                {
                    button.Show(0.2f);
                }

                Image image = button.uiButton.GetComponent<Image>();

                if (image)
                {
                    image.raycastTarget = true;
                }
            }
        }

        yield return ICON_TOGGLE_DELAY;

        button.IsVisible = true;

        // Reopens the menu if the player or a notebook dialog had it open; otherwise a disabled
        // bag is only set back to closed, and an open or closed sprite is left as it is.
        if (inventoryState.ShouldReopenOnEnable())
        {
            SetBagState(sprBagOpen);
            UpdateControllerInputBeforeChange(true);
            GetInventoryMenu().TurnOn(true, 0f);
        }
        else if (thisButton.image.sprite == sprBagDisabled)
        {
            UpdateControllerInputBeforeChange(false);
            SetBagState(sprBagClosed);
        }

        yield return null;
    }

    public void OnEnterGameState(GameState gameState)
    {
        // Stops any pending EnableInv or DisableInv, so an older run cannot finish after this
        // newer state change.
        StopAllCoroutines();

        // Normal state with the bag not disabled enables it and drops the lock; any other case
        // disables the bag unless ForceKeepUp holds, and Paused ignores the lock.
        if (gameState != GameState.Normal || inventoryState.KeepInventoryDisabled)
        {
            if (!inventoryState.ForceKeepUp || gameState == GameState.Paused)
            {
                // The held item is dropped only for non-controller input; on a controller it stays
                // selected.
                if (!IsUsingController)
                {
                    KickStarter.runtimeInventory.SetNull();
                }

                DisableInventory();
            }
        }
        else
        {
            if (!inventoryState.KeepInventoryDisabled)
                EnableInventory();

            inventoryState.ForceKeepUp = false;
        }

        // Runs in every case, because the alpha also depends on the game state and not only on the
        // sprite.
        UpdateControllerButtonAlpha();
    }

    private void OnVariableUpload(GVar variable, Variables variables)
    {
        if (variable.label == "IsInvDisabled")
        {
            // Computed before the assignment, so uploading the same value again does not re-apply
            // the game state.
            bool didChange = inventoryState.KeepInventoryDisabled != variable.BooleanValue;
            inventoryState.KeepInventoryDisabled = variable.BooleanValue;

            if (inventoryState.KeepInventoryDisabled)
            {
                // Disabling the bag cancels any hold-up lock.
                inventoryState.ForceKeepUp = false;
            }

            if (didChange)
            {
                OnEnterGameState(KickStarter.stateHandler.gameState);
            }
        }
    }

    private void OnEnable()
    {
        KickStarter.eventManager.OnMenuElementClick += OnMenuElementClick;
        KickStarter.eventManager.OnMenuTurnOff += OnMenuTurnOff;
        KickStarter.eventManager.OnMenuTurnOn += OnMenuTurnOn;
        KickStarter.eventManager.OnEnterGameState += OnEnterGameState;
        KickStarter.eventManager.OnBeforeChangeScene += ResetInventoryState;
        KickStarter.eventManager.OnUploadVariable += OnVariableUpload;
        KickStarter.eventManager.OnInventorySelect += OnInventorySelect;
        KickStarter.eventManager.OnInventoryDeselect += OnInventoryDeselect;
        RewiredInputListener.InputMethodChanged += InputMethodChanged;

        // Read again on each enable, because uploads made while this object was disabled were
        // never received.
        inventoryState.KeepInventoryDisabled = GlobalVariables.GetVariable("IsInvDisabled").BooleanValue;
        if (inventoryState.KeepInventoryDisabled)
        {
            inventoryState.ForceKeepUp = false;
        }

        // If showing the notebook invokes OnEnable, ensure the bag stays open instead of opening through GVs. 
        if (Notebook.IsInDialog)
        {
            // Set after the variable check, so a notebook dialog keeps the bag up even when
            // IsInvDisabled has just cleared the lock.
            inventoryState.ForceKeepUp = true;
        }

        OnEnterGameState(KickStarter.stateHandler.gameState);
    }

    private void OnDisable()
    {
        if (KickStarter.eventManager != null)
        {
            KickStarter.eventManager.OnMenuElementClick -= OnMenuElementClick;
            KickStarter.eventManager.OnMenuTurnOff -= OnMenuTurnOff;
            KickStarter.eventManager.OnMenuTurnOn -= OnMenuTurnOn;
            KickStarter.eventManager.OnEnterGameState -= OnEnterGameState;
            KickStarter.eventManager.OnBeforeChangeScene -= ResetInventoryState;
            KickStarter.eventManager.OnUploadVariable -= OnVariableUpload;
            KickStarter.eventManager.OnInventorySelect -= OnInventorySelect;
            KickStarter.eventManager.OnInventoryDeselect -= OnInventoryDeselect;
        }
        // Outside the null check because this static event does not depend on the event manager.
        RewiredInputListener.InputMethodChanged -= InputMethodChanged;
    }

    private void SetBagState(Sprite newStateSprite)
    {
        thisButton.image.sprite = newStateSprite;

        // The disabled sprite is the only marker of the disabled state, and
        // UpdateControllerButtonAlpha and EnableInv read it again later.
        bool isDisabled = newStateSprite == sprBagDisabled;
        thisButton.colors = isDisabled ? DisabledBlock : NormalBlock;

        selectedInventory.IsEnabled = !isDisabled;

        UpdateControllerButtonAlpha();
    }

    private void UpdateControllerButtonAlpha()
    {
        var isDisabled = thisButton.image.sprite == sprBagDisabled;
        var currentBlock = isDisabled ? DisabledBlock : NormalBlock;
        float alpha = currentBlock.normalColor.a;

        // Worked values: disabled or empty inventory gives 0; enabled in a non-Normal state gives
        // 0.7 × 0.5 = 0.35; enabled in the Normal state gives 0.7.
        if (isDisabled || KickStarter.runtimeInventory.localItems.Count == 0)
        {
            alpha = 0;
        }
        else if (KickStarter.stateHandler.gameState != GameState.Normal)
        {
            alpha = currentBlock.disabledColor.a * 0.5f;
        }

        controllerButton.OverrideAlpha(alpha);
    }

    private void OnInventorySelect(InvItem invItem)
    {
        // Items with custom drag visuals leave the bag and the selected-item panel untouched.
        if (invItem.useCustomDragVisuals) { return; }
        // During a cutscene the sprite is not changed, although the panel can still show the item.
        if (KickStarter.stateHandler.gameState != GameState.Cutscene)
        {
            SetBagState(sprBagOpen);
        }
        if (IsUsingController)
        {
            selectedInventory.Show(invItem);
        }
    }

    private void OnInventoryDeselect(InvItem invItem)
    {
        if (invItem.useCustomDragVisuals) { return; }

        // While the menu is still on, the sprite is left as it is; during a cutscene the bag goes
        // to disabled rather than closed.
        if (GetInventoryMenu().IsOff())
        {
            SetBagState(KickStarter.stateHandler.gameState == GameState.Cutscene ? sprBagDisabled : sprBagClosed);
        }
        selectedInventory.Hide();
    }

    private void InputMethodChanged(InputMethod newMethod)
    {
        // Leaving controller input turns movement back on and drops the held item; switching to it
        // re-applies the block depending on whether the menu is open.
        if (newMethod != InputMethod.KeyboardOrController)
        {
            UpdateControllerInputBeforeChange(false);
            KickStarter.runtimeInventory.SetNull();
        }
        else
        {
            UpdateControllerInputBeforeChange(IsInventoryOpen());
        }
    }

    /// Gets called on launch and when System "Scene change is about to start" runs including from Unregister.
    public void ResetInventoryState()
    {
        inventoryState.ClearInventoryState();
    }

    class InventoryState
    {
        /// <summary>
        /// Mirrors the IsInvDisabled global variable, copied in OnEnable and OnVariableUpload.
        /// </summary>
        public bool KeepInventoryDisabled;
        /// <summary>
        /// Keeps the bag up through non-Normal states other than Paused; OnEnterGameState clears it
        /// when the state returns to Normal.
        /// </summary>
        public bool ForceKeepUp;
        bool isOpenByNotebook;
        bool isOpenByPlayer;

        public bool ShouldReopenOnEnable()
        {
            return isOpenByNotebook || isOpenByPlayer;
        }

        public void NotebookDialogStarted()
        {
            // Counted only for non-controller input, because on a controller OnNotebookDialogStart
            // closes the menu instead.
            isOpenByNotebook = Notebook.IsInDialog && !IsUsingController;
        }

        public void NotebookDialogEnded()
        {
            isOpenByNotebook = false;
        }

        public void ClearInventoryState()
        {
            isOpenByNotebook = isOpenByPlayer = false;
        }

        public void PlayerClickedBag(bool isOpen)
        {
            isOpenByPlayer = isOpen;

            // When the player closes the bag, the notebook reason is dropped as well, so EnableInv
            // will not reopen the menu.
            if (!isOpen)
            {
                isOpenByNotebook = false;
            }
        }
    }
}
