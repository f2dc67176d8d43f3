/*
 * Keeps the inventory bar's slot count, spacing, padding and page-shift arrows in step with the
 * screen width and the item count. OnAspectChanged runs on enable, on camera aspect changes and
 * whenever an item is added or removed. It works out how many slots fit, clamps the box's maxSlots
 * and sets the shift step. RefreshInventory then picks a single-page or scrollable layout, enables
 * or dims each arrow and marks which slots are interactable. Update repeats shift clicks while a
 * held item hovers an arrow, and pressing an occupied slot stops the player walking to a hotspot.
 */
using AC;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour
{
    public GridLayoutGroup m_Grid;
    /// <summary>
    /// Countdown for the hover repeat in Update; at 0 the next hovered frame clicks at once.
    /// </summary>
    private float m_Timer = 0f;
    private MenuInventoryBox inventoryBox;
    public RectTransform m_InvRoot;

    /// <summary>
    /// The maxSlots value the box had when first loaded; it is the upper bound used by
    /// OnAspectChanged.
    /// </summary>
    private int initialMaxSlots;

    public int SinglePageSpacing = -3;
    public int ScrollablePageSpacing = -3;

    const int inventoryButtonSize = 48;
    const int pageButtonSize = 24;
    const int menuButtonSize = 29;

    /// <summary>
    /// Items in this bin are left out of every slot count.
    /// </summary>
    const int FileCategory = 2;

    /// <summary>
    /// Number of items that take up slots, recomputed on every access.
    /// </summary>
    private static int InventoryItemCount => KickStarter.runtimeInventory.localItems.Where(x => x.binID != FileCategory).Count();

    private void RefreshInventory()
    {
        LoadInventoryBox();

        Menu inventoryMenu = PlayerMenus.GetMenuWithName("Inventory");

        if (inventoryMenu && inventoryMenu.LoadedRuntimeCanvas)
        {
            GridLayoutGroup invGrid = inventoryMenu.LoadedRuntimeCanvas.GetComponentInChildren<GridLayoutGroup>();

            MenuButton btn_shiftLeft = inventoryMenu.GetElementWithName("ShiftLeft") as MenuButton;
            MenuButton btn_shiftRight = inventoryMenu.GetElementWithName("ShiftRight") as MenuButton;

            if (inventoryBox && invGrid && btn_shiftLeft && btn_shiftRight && Application.isPlaying)
            {
                // More items than slots means a scrollable layout with visible arrows.
                if (InventoryItemCount > inventoryBox.maxSlots)
                {
                    invGrid.spacing = new Vector2(ScrollablePageSpacing, invGrid.spacing.y);

                    btn_shiftLeft.IsVisible = btn_shiftRight.IsVisible = true;

                    int offset = inventoryBox.GetOffset();

                    Image arrowImage = btn_shiftLeft.uiButton ? btn_shiftLeft.uiButton.gameObject.GetComponentInChildren<Image>() : null;
                    if (arrowImage)
                    {
                        // At offset 0 there is nothing to the left, so the left arrow is dimmed to
                        // alpha 0.2 and disabled; otherwise it is shown at 0.8 and enabled.
                        if (offset == 0)
                        {
                            arrowImage.color = new Color(1f, 1f, 1f, 0.2f);
                            btn_shiftLeft.uiButton.interactable = btn_shiftLeft.isClickable = btn_shiftLeft.uiButton.enabled = false;
                        }
                        else
                        {
                            arrowImage.color = new Color(1f, 1f, 1f, 0.8f);
                            btn_shiftLeft.uiButton.interactable = btn_shiftLeft.isClickable = btn_shiftLeft.uiButton.enabled = true;
                        }

                        // During cutscenes with keyboard or controller the arrow only looks
                        // dimmed; the enabled state set above is kept.
                        if (KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController && KickStarter.stateHandler.gameState == GameState.Cutscene)
                        {
                            arrowImage.color = new Color(1f, 1f, 1f, 0.2f);
                        }
                    }

                    arrowImage = btn_shiftRight.uiButton ? btn_shiftRight.uiButton.gameObject.GetComponentInChildren<Image>() : null;
                    if (arrowImage)
                    {
                        // The right arrow stays active while items remain past the current page:
                        // with 12 items, offset 5 and 5 slots, 7 > 5 keeps it enabled, while at
                        // offset 10 the test 2 > 5 fails.
                        if (InventoryItemCount - offset > inventoryBox.maxSlots)
                        {
                            arrowImage.color = new Color(1f, 1f, 1f, 0.8f);
                            btn_shiftRight.uiButton.interactable = btn_shiftRight.isClickable = btn_shiftRight.uiButton.enabled = true;
                        }
                        else
                        {
                            arrowImage.color = new Color(1f, 1f, 1f, 0.2f);
                            btn_shiftRight.uiButton.interactable = btn_shiftRight.isClickable = btn_shiftRight.uiButton.enabled = false;
                        }

                        if (KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController && KickStarter.stateHandler.gameState == GameState.Cutscene)
                        {
                            arrowImage.color = new Color(1f, 1f, 1f, 0.2f);
                        }
                    }

                    float availableSpace = CalculateAvailableSpace();
                    // Width of maxSlots cells with spacing between them. For example, 5 cells of
                    // 40 at spacing -3 give 5*37+3 = 188, and with 300 available the left padding
                    // is (300-188)/2-2 = 54.
                    float invSpace = (inventoryBox.maxSlots * (m_Grid.cellSize.x + m_Grid.spacing.x)) - m_Grid.spacing.x;

                    invGrid.padding.left = (int)((availableSpace - invSpace) / 2) - 2;
                }
                else
                {
                    invGrid.spacing = new Vector2(SinglePageSpacing, invGrid.spacing.y);

                    // Everything fits, so the page is rewound to the start and the grid is pulled
                    // left by one page-button width.
                    inventoryBox.ResetOffset();
                    invGrid.padding.left = -1 * pageButtonSize;

                    btn_shiftLeft.IsVisible = btn_shiftRight.IsVisible = false;
                }
                inventoryBox.RecalculateSize(MenuSource.UnityUiPrefab);

                int invOffset = inventoryBox.GetOffset();
                int numItems = InventoryItemCount - invOffset;

                for (int i = 0; i < inventoryBox.uiSlots.Length; i++)
                {
                    // A slot is interactable only if it lies within the box's slot count and holds
                    // an item after the offset; with 7 items at offset 5, only slots 0 and 1
                    // qualify.
                    bool isInteractable = i < inventoryBox.GetNumSlots() && i < numItems;
                    inventoryBox.uiSlots[i].SetInteractable(isInteractable);
                }
            }
        }
    }

    public void OnAspectChanged()
    {
        Menu inventoryMenu = PlayerMenus.GetMenuWithName("Inventory");

        LoadInventoryBox();

        if (Application.isPlaying && inventoryBox && m_Grid)
        {
            float availableSpace = CalculateAvailableSpace();

            int maxSlots = CalculatePossibleNumberOfSlots(availableSpace);

            // Clamped to at least one slot and at most the authored maxSlots, so the box never
            // grows past its design size.
            if (maxSlots < 1)
            {
                maxSlots = 1;
            }
            else if (maxSlots > initialMaxSlots)
            {
                maxSlots = initialMaxSlots;
            }

            inventoryBox.maxSlots = maxSlots;

            // Mobile builds reserve room for the menu button at the left of the inventory root.
            int buttonWidth = Utility.IsMobileBuild() ? menuButtonSize : 0;

            m_InvRoot.offsetMax = new Vector2(m_InvRoot.sizeDelta.x + buttonWidth, m_InvRoot.offsetMax.y);
            m_InvRoot.offsetMin = new Vector2(buttonWidth, m_InvRoot.offsetMin.y);

            m_InvRoot.ForceUpdateRectTransforms();

            m_InvRoot.GetComponent<AutoAlignAspect>().RefreshOrgOffset();

            MenuButton btn_shiftLeft = inventoryMenu.GetElementWithName("ShiftLeft") as MenuButton;
            MenuButton btn_shiftRight = inventoryMenu.GetElementWithName("ShiftRight") as MenuButton;

            btn_shiftLeft.IsVisible = false;

            if (btn_shiftLeft && btn_shiftRight)
            {
                // Each arrow press moves by one full page.
                btn_shiftLeft.shiftAmount = inventoryBox.maxSlots;
                btn_shiftRight.shiftAmount = inventoryBox.maxSlots;
            }
        }

        // Runs last so the arrows and padding use the new maxSlots.
        RefreshInventory();
    }

    private float CalculateAvailableSpace()
    {
        int screenWidthRef = CustomCamera2D.ReferenceResolutionX;
        // Reference width minus the inventory button, and minus the menu button on mobile; for
        // example, 320 - 48 = 272 on desktop.
        int buttonWidth = (Utility.IsMobileBuild() ? menuButtonSize : 0) + inventoryButtonSize;
        float availableSpace = screenWidthRef - buttonWidth;
        int possibleNumOfSlots = CalculatePossibleNumberOfSlots(availableSpace);
        // If the items will not all fit, another button width is reserved and the space shrinks
        // again.
        if (InventoryItemCount > possibleNumOfSlots)
        {
            availableSpace -= inventoryButtonSize;
        }

        return availableSpace;
    }

    private int CalculatePossibleNumberOfSlots(float availableSpace)
    {
        int itemSpacing = GetItemSpacing();

        // n cells need n*cell + (n-1)*spacing, so adding one spacing and dividing gives n; with
        // 250 of space, 40-wide cells and spacing -3, 247/37 truncates to 6.
        int possibleNumberOfSlots = (int)((availableSpace + itemSpacing) / (m_Grid.cellSize.x + itemSpacing));

        return possibleNumberOfSlots;
    }

    private int GetItemSpacing()
    {
        var itemSpacing = SinglePageSpacing;
        // Scrollable spacing applies once the items exceed the current maxSlots.
        if (InventoryItemCount > inventoryBox.maxSlots)
        {
            itemSpacing = ScrollablePageSpacing;
        }
        return itemSpacing;
    }

    private void LoadInventoryBox()
    {
        // Looked up once, and initialMaxSlots records the box's authored maxSlots at that moment,
        // before OnAspectChanged changes it.
        if (inventoryBox == null)
        {
            inventoryBox = PlayerMenus.GetElementWithName("Inventory", "InventoryBox") as MenuInventoryBox;
            initialMaxSlots = inventoryBox.maxSlots;
        }
    }

    public void OnMenuElementClick(Menu _menu, MenuElement _element, int _slot, int buttonPressed)
    {
        MenuButton button = _element as MenuButton;
        // After a page shift, the arrow states and slot interactivity are recomputed.
        if (_menu.title == "Inventory" && button && button.buttonClickType == AC_ButtonClickType.OffsetElementSlot)
        {
            RefreshInventory();
        }

        MenuInventoryBox invBox = _element as MenuInventoryBox;
        if (invBox && !Notebook.IsNotebookVisible())
        {
            int offset = invBox.GetOffset();
            int numItems = InventoryItemCount - offset;
            // Only a slot that holds an item, counted after the page offset, cancels walking to a
            // hotspot.
            if (_slot < numItems)
            {
                KickStarter.playerInteraction.StopMovingToHotspot();
            }
        }
    }

    private void OnInventoryChange(InvItem invItem, int value)
    {
        // A change in item count can switch between the single-page and scrollable layouts, so the
        // full layout pass runs again.
        OnAspectChanged();
    }

    private void OnMenuHover(Menu _menu, MenuElement _element, int _slot)
    {
        MenuButton s_button = _element as MenuButton;

        // With an item held, hovering a shift arrow clicks it at once and resets the repeat timer.
        if (_menu.title == "Inventory" && s_button && s_button.buttonClickType == AC_ButtonClickType.OffsetElementSlot && KickStarter.playerInput.IsInvItemActive())
        {
            if (s_button.isClickable)
            {
                m_Timer = 0f;
                s_button.ProcessClick(_menu, _slot, MouseState.Normal);
            }
        }
    }

    public void OnInventorySelect(InvItem invItem)
    {
        m_Timer = 0f;
    }

    private void OnEnterGameState(GameState _NewState)
    {
        // The refresh only matters for keyboard or controller, since RefreshInventory dims the
        // arrows in cutscenes just for that input method.
        if (KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController)
        {
            RefreshInventory();
        }
    }

    private void OnEnable()
    {
        KickStarter.eventManager.OnInventoryAdd += OnInventoryChange;
        KickStarter.eventManager.OnInventoryRemove += OnInventoryChange;

        KickStarter.eventManager.OnMenuElementClick += OnMenuElementClick;
        KickStarter.eventManager.OnMouseOverMenu += OnMenuHover;
        KickStarter.eventManager.OnInventorySelect += OnInventorySelect;

        CustomCamera2D.OnAspectChanged += OnAspectChanged;

        KickStarter.eventManager.OnEnterGameState += OnEnterGameState;

        // Lays out once on enable, so the bar matches the current aspect before any event arrives.
        OnAspectChanged();
    }

    public void Update()
    {
        if (KickStarter.playerInput.IsInvItemActive() && KickStarter.stateHandler.gameState == GameState.Normal)
        {
            Menu inventoryMenu = PlayerMenus.GetMenuWithName("Inventory");

            if (inventoryMenu && inventoryMenu.LoadedRuntimeCanvas)
            {
                MenuButton btn_shiftLeft = inventoryMenu.GetElementWithName("ShiftLeft") as MenuButton;
                MenuButton btn_shiftRight = inventoryMenu.GetElementWithName("ShiftRight") as MenuButton;
                Vector2 MousePos = Menu.ConvertScreenPosToUIPos(KickStarter.playerInput.GetInvertedMouse(), true);

                // Returns true while the cursor is over this clickable, visible arrow. The timer
                // counts down, and each time it drops below zero a click fires and the timer
                // restarts at 0.6 s, so holding gives one click at once and then one every 0.6 s.
                bool HandleButton(MenuButton _Btn)
                {
                    if (_Btn.isClickable && _Btn.IsVisible && RectTransformUtility.RectangleContainsScreenPoint(_Btn.GetRectTransform(0), MousePos, inventoryMenu.LoadedRuntimeCanvas.worldCamera))
                    {
                        m_Timer -= Time.deltaTime;
                        if (m_Timer < 0)
                        {
                            m_Timer = 0.6f;
                            _Btn.ProcessClick(inventoryMenu, 0, MouseState.Normal);
                        }

                        return true;
                    }
                    return false;
                }

                // The right arrow is checked only when the cursor is not over the left one; over
                // neither, the timer resets.
                if (!HandleButton(btn_shiftLeft) && !HandleButton(btn_shiftRight))
                {
                    m_Timer = 0;
                }
            }
            else
            {
                m_Timer = 0;
            }
        }
        else
        {
            m_Timer = 0;
        }
    }

    private void OnDisable()
    {
        // The event manager may already be destroyed; the camera event is static and is always
        // removed.
        if (KickStarter.eventManager)
        {
            KickStarter.eventManager.OnInventoryAdd -= OnInventoryChange;
            KickStarter.eventManager.OnInventoryRemove -= OnInventoryChange;

            KickStarter.eventManager.OnMenuElementClick -= OnMenuElementClick;
            KickStarter.eventManager.OnMouseOverMenu -= OnMenuHover;
            KickStarter.eventManager.OnInventorySelect -= OnInventorySelect;

            KickStarter.eventManager.OnEnterGameState -= OnEnterGameState;
        }
        CustomCamera2D.OnAspectChanged -= OnAspectChanged;
    }
}
