// Stand-in for Adventure Creator's menu system: MenuManager, PlayerMenus, Menu, MenuElement and its kinds, UISlot (AC stand-in; see README).
// Menus are Unity-UI menus: each is built on a Canvas; its elements link to UI components on it (by constant ID, else by the element's title).
// TurnOn/TurnOff show and hide the canvas and raise OnMenuTurnOn/Off; open menus refresh their elements each frame; clicks raise OnMenuElementClick and run a button's action list.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace AC
{

    /** AC's menus asset: the menus the game has. */
    public partial class MenuManager : ScriptableObject
    {
        public List<Menu> menus = new List<Menu>();
    }

    /** The runtime menus (copies of the MenuManager's) and the static look-ups. */
    public partial class PlayerMenus : MonoBehaviour
    {
        List<Menu> menus;
        /** Game-added: exit arrows are overridden. */
        public static bool overrideExitArrow;
        /** Game-added: the element under the cursor, when forced. */
        public int overrideElementOverCursorID = -1;
        /** Game-added: the navigation order that has focus: the highest of the open menus' (0 when none is open). OnNavigationOrderChanged tells of a change. */
        public int currentNavigationOrder
        {
            get
            {
                int order = 0;
                bool any = false;
                foreach (Menu m in Menus)
                {
                    if (m.IsEnabled() && (!any || m.navigationOrder > order)) { order = m.navigationOrder; any = true; }
                }
                return order;
            }
        }
        int lastNavigationOrder;

        internal void RefreshNavigationOrder()
        {
            int order = currentNavigationOrder;
            if (order != lastNavigationOrder)
            {
                lastNavigationOrder = order;
                KickStarter.eventManager.Call_OnNavigationOrderChanged(order);
            }
        }
        /** Game-added: cursor overrides are enabled. */
        public bool CursorOverridesEnabled = true;
        /** Game-added: portrait tint is ignored (while set through IgnorePortraitTint). */
        public static bool IgnorePortraitTint;
        public static bool ShouldIgnorePortraitTint() { return IgnorePortraitTint; }

        static PlayerMenus() { Engine.Resetting += () => { overrideExitArrow = false; IgnorePortraitTint = false; }; }

        public EventSystem EventSystem { get { return EventSystem.current; } }

        internal List<Menu> Menus
        {
            get
            {
                if (menus == null)
                {
                    menus = new List<Menu>();
                }
                // The manager's menus (those added to it later join too), linked to their canvases on joining.
                foreach (Menu m in KickStarter.menuManager.menus)
                {
                    if (m != null && !menus.Contains(m))
                    {
                        // The runtime list holds the MenuManager's own Menu objects, not copies as
                        // Adventure Creator makes. So a menu's runtime state (on, locked, last
                        // selection, fade) is kept on the manager's asset itself.
                        menus.Add(m);
                        // One turned on before joining is linked already (linking again would wire its buttons twice).
                        if (m.RuntimeCanvas == null) m.LoadUnityUI();
                    }
                }
                return menus;
            }
        }

        /// <summary>
        /// includeDuplicates is ignored and the same list comes back either way, where Adventure
        /// Creator then adds the menus it has duplicated as well.
        /// </summary>
        public static List<Menu> GetMenus(bool includeDuplicates = false) { return KickStarter.playerMenus != null ? KickStarter.playerMenus.Menus : new List<Menu>(); }

        public static Menu GetMenuWithName(string menuName) { return GetMenus().Find(m => m.title == menuName); }

        public static MenuElement GetElementWithName(string menuName, string elementName)
        {
            Menu m = GetMenuWithName(menuName);
            return m != null ? m.GetElementWithName(elementName) : null;
        }

        public Menu GetMenuWithCanvas(Canvas canvas) { return canvas == null ? null : Menus.Find(m => m.RuntimeCanvas == canvas); }

        public static bool IsMenuEnabled(string menuName) { Menu m = GetMenuWithName(menuName); return m != null && m.IsEnabled(); }

        public static bool IsSavingLocked(Action action = null, bool showDebug = false)
        {
            return KickStarter.stateHandler != null && KickStarter.stateHandler.gameState == GameState.Cutscene;
        }

        /** Game-added: the scene's hotspot highlights are hidden by an open menu that hides them. */
        public static bool AreSceneHighlightsHidden() { return GetMenus().Exists(m => m.hidesRoomHotspotHighlights && m.IsEnabled()); }

        public bool ArePauseMenusOn() { return Menus.Exists(m => m.pauseWhenEnabled && m.IsEnabled()); }

        public bool IsEventSystemSelectingObject(GameObject g) { return EventSystem.current != null && g != null && EventSystem.current.currentSelectedGameObject == g; }

        public void SelectUIElement(GameObject g) { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(g); }

        /** Selects the first selectable element of an open menu, unless a listener of OnSelectMenuElement (game-added) chose one; false when there is none. */
        public bool FindFirstSelectedElement(Menu menuToIgnore = null)
        {
            if (KickStarter.eventManager.Call_OnSelectMenuElement()) return true;
            foreach (Menu m in Menus)
            {
                if (m == menuToIgnore || !m.IsEnabled()) continue;
                GameObject g = m.GetObjectToSelect();
                if (g != null)
                {
                    SelectUIElement(g);
                    return true;
                }
            }
            return false;
        }

        void Update()
        {
            GameState state = KickStarter.stateHandler != null ? KickStarter.stateHandler.gameState : GameState.Normal;
            foreach (Menu m in Menus)
            {
                // Menus that appear by game state follow it, as AC's do.
                bool? want = null;
                switch (m.appearType)
                {
                    case AppearType.DuringGameplay: want = state == GameState.Normal; break;
                    case AppearType.DuringCutscene: want = state == GameState.Cutscene; break;
                    case AppearType.DuringConversation: want = state == GameState.DialogOptions; break;
                    case AppearType.DuringGameplayAndConversations: want = state == GameState.Normal || state == GameState.DialogOptions; break;
                    case AppearType.ExceptWhenPaused: want = state != GameState.Paused; break;
                }
                if (want == true && !m.IsOn()) m.TurnOn();
                else if (want == false && m.IsOn()) m.TurnOff();
                if (m.IsEnabled()) m.Recalculate();
                m.UpdateTransition(Time.unscaledDeltaTime);
            }
        }

        internal void OnMenuTurnedOn(Menu m)
        {
            RefreshNavigationOrder();
            if (m.pauseWhenEnabled && KickStarter.stateHandler != null) KickStarter.stateHandler.gameState = GameState.Paused;
        }

        internal void OnMenuTurnedOff(Menu m)
        {
            RefreshNavigationOrder();
            if (m.pauseWhenEnabled && KickStarter.stateHandler != null && !ArePauseMenusOn() && KickStarter.stateHandler.gameState == GameState.Paused)
            {
                KickStarter.stateHandler.RestoreLastNonPausedState();
            }
        }
    }

    /** A menu: a Canvas and its elements. */
    public partial class Menu : ScriptableObject
    {
        public string title = "";
        public AppearType appearType = AppearType.Manual;
        public bool pauseWhenEnabled;
        public bool isLocked;
        public float fadeSpeed;
        public bool ignoreMouseClicks;
        public bool hidesRoomHotspotHighlights;
        public int navigationOrder;
        public bool isReturning;
        public bool isRunningLongOperation;
        public List<MenuElement> elements = new List<MenuElement>();
        public Canvas canvas;
        public ActionListAsset actionListOnTurnOn;
        public ActionListAsset actionListOnTurnOff;
        public MenuElement firstSelectedElement;
        public RectTransform rectTransform;
        [System.NonSerialized] public Canvas RuntimeCanvas;
        bool isOn;
        float visibility;
        int fadeDirection;
        GameObject lastSelected;

        public Canvas LoadedRuntimeCanvas { get { return RuntimeCanvas; } }
        public bool IsLoadingUI { get { return false; } }

        /** Links the menu to its canvas (the one set in canvas; shown only while the menu is on) and its elements to the UI. */
        public void LoadUnityUI()
        {
            // The canvas is used as it stands and is not instantiated, whereas Adventure Creator
            // makes a copy of a prefab canvas. Turning the menu on or off activates or deactivates
            // that very object.
            RuntimeCanvas = canvas;
            if (RuntimeCanvas != null && rectTransform == null) rectTransform = RuntimeCanvas.GetComponent<RectTransform>();
            foreach (MenuElement e in elements)
            {
                e.parentMenu = this;
                if (RuntimeCanvas != null)
                {
                    e.LoadUnityUI(this, RuntimeCanvas);
                    if (!e.isVisible) e.ApplyVisibilityNow();
                }
            }
            // The elements link to the UI before the canvas is hidden, as AC links a freshly made canvas.
            if (RuntimeCanvas != null) RuntimeCanvas.gameObject.SetActive(isOn);
        }

        public MenuElement GetElementWithName(string elementName) { return elements.Find(e => e.title == elementName); }

        /** Turns the menu on (fading over fadeSpeed seconds when asked); false if it is locked or already on. */
        public bool TurnOn(bool doFade, float fadeTime) { if (fadeTime > 0f) fadeSpeed = fadeTime; return TurnOn(doFade && fadeTime > 0f); }

        public bool TurnOn(bool doFade = true)
        {
            if (isLocked || (isOn && fadeDirection >= 0)) return false;
            if (RuntimeCanvas == null && canvas != null) LoadUnityUI();
            isOn = true;
            if (RuntimeCanvas != null) RuntimeCanvas.gameObject.SetActive(true);
            if (doFade && fadeSpeed > 0f) { fadeDirection = 1; }
            else { fadeDirection = 0; visibility = 1f; }
            KickStarter.eventManager.Call_OnMenuTurnOn(this, !doFade);
            KickStarter.playerMenus.OnMenuTurnedOn(this);
            // Once the menu is on (a pausing one has paused), its canvas's dynamic texts are brought up to date and its elements show them.
            if (RuntimeCanvas != null) foreach (IMenuDynamicText t in RuntimeCanvas.GetComponentsInChildren<IMenuDynamicText>()) t.TextUpdate();
            Recalculate();
            if (actionListOnTurnOn != null) AdvGame.RunActionListAsset(actionListOnTurnOn);
            return true;
        }

        /** Turns the menu off (fading over fadeSpeed seconds when asked); false if it is locked or already off. */
        public bool TurnOff(bool doFade, float fadeTime) { if (fadeTime > 0f) fadeSpeed = fadeTime; return TurnOff(doFade && fadeTime > 0f); }

        public bool TurnOff(bool doFade = true)
        {
            if (!isOn || fadeDirection < 0 && doFade) return false;
            if (doFade && fadeSpeed > 0f)
            {
                fadeDirection = -1;
            }
            else
            {
                Hide();
            }
            KickStarter.eventManager.Call_OnMenuTurnOff(this, !doFade);
            if (actionListOnTurnOff != null) AdvGame.RunActionListAsset(actionListOnTurnOff);
            return true;
        }

        public void ForceOff(bool onlyIfAppearType = false)
        {
            if (!isOn) return;
            Hide();
            KickStarter.eventManager.Call_OnMenuForceOff(this);
        }

        void Hide()
        {
            isOn = false;
            fadeDirection = 0;
            visibility = 0f;
            if (RuntimeCanvas != null) RuntimeCanvas.gameObject.SetActive(false);
            KickStarter.playerMenus.OnMenuTurnedOff(this);
        }

        internal void UpdateTransition(float dt)
        {
            if (fadeDirection == 0) return;
            visibility = Mathf.Clamp01(visibility + fadeDirection * dt / Mathf.Max(fadeSpeed, 0.0001f));
            if (fadeDirection > 0 && visibility >= 1f) fadeDirection = 0;
            else if (fadeDirection < 0 && visibility <= 0f) Hide();
            foreach (MenuElement e in elements) e.HandleTransition();
        }

        public bool IsOn() { return isOn && fadeDirection >= 0; }
        public bool IsOff() { return !isOn; }
        public bool IsEnabled() { return isOn; }
        public bool IsVisible() { return isOn && visibility > 0f; }
        public bool IsFading() { return fadeDirection != 0; }
        public bool IsFadingOut() { return fadeDirection < 0; }

        /** The speech a subtitles menu shows (null: none). */
        public Speech speech;
        public void SetSpeech(Speech _speech) { speech = _speech; }

        /** The object the event system should select: the last one selected, else the first selectable element's. */
        public GameObject GetObjectToSelect()
        {
            if (lastSelected != null && lastSelected.activeInHierarchy) return lastSelected;
            if (firstSelectedElement != null)
            {
                GameObject g = firstSelectedElement.GetObjectToSelect();
                if (g != null) return g;
            }
            foreach (MenuElement e in elements)
            {
                if (!e.IsVisible) continue;
                GameObject g = e.GetObjectToSelect();
                if (g != null) return g;
            }
            return null;
        }

        internal void RememberSelected(GameObject g) { lastSelected = g; }
        public void ResetLastSelected() { lastSelected = null; }

        /** Refreshes the list of visible elements after a change; visibility lives on each element here, so there is nothing to rebuild. */
        public void ResetVisibleElements() { }
        public void Recalculate() { foreach (MenuElement e in elements) e.PreDisplay(0, Options.GetLanguage(), false); }

        /** A screen position (from the top-left when inverted) as a position on the menus' canvas. */
        public static Vector2 ConvertScreenPosToUIPos(Vector2 screenPos, bool isInverted = true)
        {
            return isInverted ? new Vector2(screenPos.x, Screen.height - screenPos.y) : screenPos;
        }
    }

    /** An element of a menu, linked to a UI object on the menu's canvas. */
    public partial class MenuElement : ScriptableObject
    {
        public string title = "";
        public int ID;
        public int lineID = -1;
        public bool isVisible = true;
        public bool isClickable;
        public int numSlots = 1;
        public int linkedUiID;
        public UISelectableHideStyle uiSelectableHideStyle = UISelectableHideStyle.DisableObject;
        public bool changeCursor;
        public int cursorID;
        public float fadeTime;
        /** Game-added: the label is shown untranslated. */
        public bool IgnoreTranslation;
        /** Game-added: the next click is not kept as the menu's last selection. */
        public bool dontSaveLastClickedOnNextClick;
        [System.NonSerialized] public Menu parentMenu;
        protected int lastSelectedSlot = -1;
        protected bool isFading;
        float fadeLeft, fadeLength;
        int fadeTarget;

        public Menu ParentMenu { get { return parentMenu; } }

        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                if (isVisible == value) return;
                isVisible = value;
                ApplyVisibility();
            }
        }

        /** Game-added: this element can take controller navigation. */
        public virtual bool IsNavigateable { get { return IsVisible && isClickable; } }

        public virtual void Declare() { isVisible = true; isClickable = true; numSlots = 1; }

        public virtual MenuElement DuplicateSelf(bool fromEditor, bool ignoreUnityUI)
        {
            MenuElement e = (MenuElement)CreateInstance(GetType());
            e.Copy(this);
            return e;
        }

        public virtual void Copy(MenuElement element)
        {
            title = element.title;
            ID = element.ID;
            lineID = element.lineID;
            isVisible = element.isVisible;
            isClickable = element.isClickable;
            numSlots = element.numSlots;
            linkedUiID = element.linkedUiID;
            uiSelectableHideStyle = element.uiSelectableHideStyle;
            fadeTime = element.fadeTime;
        }

        public virtual void LoadUnityUI(Menu _menu, Canvas canvas) { parentMenu = _menu; }

        /** Finds the UI component of type T on the canvas: the object whose ConstantID is linkedUiID, else the one named as the element. */
        public T LinkUIElement<T>(Canvas canvas) where T : Component
        {
            if (canvas == null) return null;
            if (linkedUiID != 0)
            {
                foreach (ConstantID c in canvas.GetComponentsInChildren<ConstantID>(true))
                {
                    if (c.constantID == linkedUiID)
                    {
                        T t = c.GetComponent<T>();
                        if (t != null) return t;
                    }
                }
            }
            foreach (T t in canvas.GetComponentsInChildren<T>(true))
            {
                if (t.gameObject.name == title) return t;
            }
            return null;
        }

        /** Makes a UI button's click act as a click on this element's slot. */
        public void CreateUIEvent(UnityEngine.UI.Button uiButton, Menu _menu, UIPointerState uiPointerState = UIPointerState.PointerClick, int _slotIndex = 0, bool liveMenu = true)
        {
            if (uiButton == null) return;
            // uiPointerState and liveMenu are ignored: every slot is wired to the button's onClick
            // as a single click, where Adventure Creator can also hook other pointer events such
            // as pointer down or enter.
            int slot = _slotIndex;
            uiButton.onClick.AddListener(() => ProcessClickUI(_menu, slot, MouseState.SingleClick));
        }

        public void ProcessClickUI(Menu _menu, int _slot, MouseState _mouseState)
        {
            // A menu that ignores mouse clicks takes none while the mouse is the input.
            if (_menu != null && _menu.ignoreMouseClicks && KickStarter.settingsManager.inputMethod == InputMethod.MouseAndKeyboard) return;
            ProcessClick(_menu, _slot, _mouseState);
        }

        /** A click on a slot: raises OnMenuElementClick (button 1 for a left click, 2 for a right one), remembers the selection. */
        public virtual void ProcessClick(Menu _menu, int _slot, MouseState _mouseState)
        {
            if (!isClickable) return;
            if (!dontSaveLastClickedOnNextClick) lastSelectedSlot = _slot;
            dontSaveLastClickedOnNextClick = false;
            if (_menu != null)
            {
                GameObject g = GetObjectToSelect(_slot);
                if (g != null) _menu.RememberSelected(g);
            }
            KickStarter.eventManager.Call_OnMenuElementClick(_menu, this, _slot, _mouseState == MouseState.RightClick ? 2 : 1);
        }

        public virtual void PreDisplay(int _slot, int languageNumber, bool isActive) { }
        public virtual string GetLabel(int slot, int languageNumber) { return ""; }
        public virtual string GetHotspotLabelOverride(int _slot, int _language) { return ""; }
        public virtual GameObject GetObjectToSelect(int slotIndex = 0) { Selectable s = GetSelectable(slotIndex); return s != null && s.gameObject.activeInHierarchy ? s.gameObject : null; }
        public virtual Selectable GetSelectable(int slotIndex = 0) { return null; }
        public virtual bool IsSelectable(int slotIndex) { return isClickable; }
        public virtual RectTransform GetRectTransform(int slot = 0) { Selectable s = GetSelectable(slot); return s != null ? s.GetComponent<RectTransform>() : null; }
        public virtual void RecalculateSize(MenuSource source) { }
        public virtual int GetNumSlots() { return numSlots; }

        /** The UI objects this element shows (hidden with it). */
        protected virtual IEnumerable<GameObject> UIObjects() { Selectable s = GetSelectable(0); if (s != null) yield return s.gameObject; }

        internal void ApplyVisibilityNow() { ApplyVisibility(); }

        protected virtual void ApplyVisibility()
        {
            // DisableInteractability keeps the UI object shown and only stops it taking input.
            Selectable selectable = uiSelectableHideStyle == UISelectableHideStyle.DisableInteractability ? GetSelectable(0) : null;
            if (selectable != null)
            {
                selectable.interactable = isVisible;
                return;
            }
            foreach (GameObject g in UIObjects())
            {
                if (g != null && g.activeSelf != isVisible) g.SetActive(isVisible);
            }
        }

        /** Game-added: shows the element, fading its UI in over the given seconds; returns the fade time. */
        public virtual float Show(float _fadeTime)
        {
            IsVisible = true;
            StartFade(1, _fadeTime);
            return _fadeTime;
        }

        /** Game-added: hides the element, fading its UI out over the given seconds; returns the fade time. */
        public virtual float Hide(float _fadeTime)
        {
            if (_fadeTime <= 0f)
            {
                IsVisible = false;
                isFading = false;
                return 0f;
            }
            StartFade(0, _fadeTime);
            return _fadeTime;
        }

        public float Hide() { return Hide(fadeTime); }
        public float Show() { return Show(fadeTime); }

        void StartFade(int target, float time)
        {
            fadeTarget = target;
            fadeLength = time;
            fadeLeft = time;
            isFading = time > 0f;
            Engine.Ticking -= TickFade;
            if (isFading) Engine.Ticking += TickFade;
            else SetAlpha(target);
        }

        protected void StopFade()
        {
            Engine.Ticking -= TickFade;
            isFading = false;
        }

        void TickFade()
        {
            fadeLeft -= Time.unscaledDeltaTime;
            float p = Mathf.Clamp01(1f - fadeLeft / fadeLength);
            SetAlpha(fadeTarget == 1 ? p : 1f - p);
            if (fadeLeft <= 0f)
            {
                Engine.Ticking -= TickFade;
                isFading = false;
                if (fadeTarget == 0) IsVisible = false;
                HandleTransition();
            }
        }

        void SetAlpha(float a)
        {
            foreach (GameObject g in UIObjects())
            {
                if (g == null) continue;
                CanvasGroup cg = g.GetComponent<CanvasGroup>();
                if (cg != null) cg.alpha = a;
            }
        }

        public virtual void HandleTransition() { }

        /** Game-added: sets several elements' visibility at once. */
        public static void BulkSetVisibility(List<MenuElement> elements, bool visible) { foreach (MenuElement e in elements) if (e != null) e.IsVisible = visible; }

        /** Game-added: the slot's navigation saved in AC's editor, which isn't here: no slot has one. */
        public int? GetSavedNavigation(int slot) { return null; }

        /** Game-added: tints the element's graphic. */
        public virtual void SetColor(Color color)
        {
            Selectable s = GetSelectable(0);
            Graphic g = s != null ? s.targetGraphic : null;
            if (g != null) g.color = color;
        }

        /** The size set for the element (AC-drawn menus only; kept). */
        public Vector2 slotSize;
        public void SetSize(Vector2 size) { slotSize = size; }
    }

    /** A button element: shows a label, and on a click runs its action list (clickType RunActionList) or turns its menu off. */
    public partial class MenuButton : MenuElement
    {
        public UnityEngine.UI.Button uiButton;
        public string label = "";
        public string hotspotLabel = "";
        public int hotspotLabelID = -1;
        public AC_ButtonClickType buttonClickType = AC_ButtonClickType.RunActionList;
        public ActionListAsset actionList;
        public bool doFade;
        public string switchMenuTitle = "";
        public int shiftAmount = 1;
        /** The inventory box an OffsetElementSlot button shifts (empty: the menu's first), and which way. */
        public string inventoryBoxTitle = "";
        public AC_ShiftInventory shiftInventory = AC_ShiftInventory.ShiftPrevious;
        public Text uiText;
        /** Game-added: the label colour. */
        public Color TextColor { get { return uiText != null ? uiText.color : Color.white; } set { if (uiText != null) uiText.color = value; } }

        public override void Declare() { base.Declare(); isClickable = true; }

        public override void LoadUnityUI(Menu _menu, Canvas canvas)
        {
            base.LoadUnityUI(_menu, canvas);
            if (uiButton == null) uiButton = LinkUIElement<UnityEngine.UI.Button>(canvas);
            if (uiButton != null)
            {
                if (uiText == null) uiText = uiButton.GetComponentInChildren<Text>();
                CreateUIEvent(uiButton, _menu);
            }
        }

        public override Selectable GetSelectable(int slotIndex = 0) { return uiButton; }

        public override void PreDisplay(int _slot, int languageNumber, bool isActive)
        {
            if (uiText != null) uiText.text = GetLabel(_slot, languageNumber);
        }

        public override string GetLabel(int slot, int languageNumber)
        {
            return IgnoreTranslation || KickStarter.runtimeLanguages == null ? label : KickStarter.runtimeLanguages.GetTranslation(label, lineID, languageNumber);
        }

        public override void ProcessClick(Menu _menu, int _slot, MouseState _mouseState)
        {
            if (!isClickable) return;
            // The box is shifted before the click is told of, so listeners see the new offset.
            if (buttonClickType == AC_ButtonClickType.OffsetElementSlot && _menu != null)
            {
                MenuInventoryBox box = (MenuInventoryBox)_menu.elements.Find(e => e is MenuInventoryBox && (inventoryBoxTitle == "" || e.title == inventoryBoxTitle));
                if (box != null) box.Shift(shiftInventory, shiftAmount);
            }
            base.ProcessClick(_menu, _slot, _mouseState);
            switch (buttonClickType)
            {
                case AC_ButtonClickType.TurnOffMenu: if (_menu != null) _menu.TurnOff(doFade); break;
                case AC_ButtonClickType.Crossfade:
                    Menu other = PlayerMenus.GetMenuWithName(switchMenuTitle);
                    if (_menu != null) _menu.TurnOff(doFade);
                    if (other != null) other.TurnOn(doFade);
                    break;
                case AC_ButtonClickType.RunActionList: if (actionList != null) AdvGame.RunActionListAsset(actionList); break;
            }
        }

        /** Game-added: a button tints its text. */
        public override void SetColor(Color color) { TextColor = color; }

        /** Game-added: stops a running Show/Hide fade where it is. */
        public void CancelShowHide() { StopFade(); }

        /** Game-added: sets the button's visibility at once. */
        public void SetVisibility(bool visible) { IsVisible = visible; }
    }

    /** A label element: shows text on a UI Text. */
    public partial class MenuLabel : MenuElement
    {
        public Text uiText;
        public string label = "";
        public AC_LabelType labelType = AC_LabelType.Normal;
        public int variableID;
        /** Values put into the label's {0}, {1}... */
        public string[] labelVariables;
        public TextAnchor defaultAlignment = TextAnchor.UpperLeft;
        public Color color { get { return uiText != null ? uiText.color : Color.white; } set { if (uiText != null) uiText.color = value; } }

        public void UpdateLabelText(int languageNumber = 0) { PreDisplay(0, languageNumber, false); }

        /** Game-added: a label tints its text. */
        public override void SetColor(Color color) { this.color = color; }

        public override void Declare() { base.Declare(); isClickable = false; }

        public override void LoadUnityUI(Menu _menu, Canvas canvas)
        {
            base.LoadUnityUI(_menu, canvas);
            if (uiText == null) uiText = LinkUIElement<Text>(canvas);
        }

        protected override IEnumerable<GameObject> UIObjects() { if (uiText != null) yield return uiText.gameObject; }

        public override void PreDisplay(int _slot, int languageNumber, bool isActive)
        {
            if (uiText != null) uiText.text = AdvGame.ConvertTokens(GetLabel(_slot, languageNumber), languageNumber);
        }

        public override string GetLabel(int slot, int languageNumber)
        {
            if (labelType == AC_LabelType.GlobalVariable)
            {
                GVar v = GlobalVariables.GetVariable(variableID);
                return v != null ? v.GetValue(languageNumber) : "";
            }
            string text = IgnoreTranslation || KickStarter.runtimeLanguages == null ? label : KickStarter.runtimeLanguages.GetTranslation(label, lineID, languageNumber);
            if (labelVariables != null && labelVariables.Length > 0 && text != null)
            {
                try { text = string.Format(text, labelVariables); } catch (System.FormatException) { }
            }
            return text;
        }
    }

    /** A toggle element: on/off state on a UI Toggle. */
    public partial class MenuToggle : MenuElement
    {
        public Toggle uiToggle;
        public bool isOn;
        public AC_ToggleType toggleType = AC_ToggleType.CustomScript;
        public int varID;
        public ActionListAsset actionListOnClick;

        public override void LoadUnityUI(Menu _menu, Canvas canvas)
        {
            base.LoadUnityUI(_menu, canvas);
            if (uiToggle == null) uiToggle = LinkUIElement<Toggle>(canvas);
            if (uiToggle != null)
            {
                uiToggle.isOn = isOn;
                uiToggle.onValueChanged.AddListener(v => { if (v != isOn) ProcessClick(_menu, 0, MouseState.SingleClick); });
            }
        }

        public override Selectable GetSelectable(int slotIndex = 0) { return uiToggle; }

        public override void ProcessClick(Menu _menu, int _slot, MouseState _mouseState)
        {
            if (!isClickable) return;
            isOn = !isOn;
            if (toggleType == AC_ToggleType.Variable) GlobalVariables.SetBooleanValue(varID, isOn);
            if (toggleType == AC_ToggleType.Subtitles) Options.optionsData.showSubtitles = isOn;
            if (uiToggle != null && uiToggle.isOn != isOn) uiToggle.isOn = isOn;
            base.ProcessClick(_menu, _slot, _mouseState);
            if (actionListOnClick != null) AdvGame.RunActionListAsset(actionListOnClick);
        }

        public override void PreDisplay(int _slot, int languageNumber, bool isActive)
        {
            if (toggleType == AC_ToggleType.Variable) isOn = GlobalVariables.GetBooleanValue(varID);
            if (uiToggle != null && uiToggle.isOn != isOn) uiToggle.isOn = isOn;
        }
    }

    /** A slider element: a 0..1 amount on a UI Slider (volumes, a float variable, or custom). */
    public partial class MenuSlider : MenuElement
    {
        public Slider uiSlider;
        public float amount = 1f;
        public float minValue;
        public float maxValue = 1f;
        public AC_SliderType sliderType = AC_SliderType.CustomScript;
        public int varID;
        public ActionListAsset actionListOnChange;

        public override void LoadUnityUI(Menu _menu, Canvas canvas)
        {
            base.LoadUnityUI(_menu, canvas);
            if (uiSlider == null) uiSlider = LinkUIElement<Slider>(canvas);
            if (uiSlider != null)
            {
                uiSlider.value = amount;
                uiSlider.onValueChanged.AddListener(v => { if (v != amount) SetValue(v); });
            }
        }

        public override Selectable GetSelectable(int slotIndex = 0) { return uiSlider; }

        /** Sets the amount and passes it on (volume, variable), raising the click event. */
        public void SetValue(float newValue)
        {
            amount = Mathf.Clamp(newValue, minValue, maxValue);
            switch (sliderType)
            {
                case AC_SliderType.Music: Options.SetMusicVolume(amount); break;
                case AC_SliderType.SFX: Options.SetSFXVolume(amount); break;
                case AC_SliderType.Speech: Options.SetSpeechVolume(amount); break;
                case AC_SliderType.Master: Options.SetMasterVolume(amount); break;
                case AC_SliderType.FloatVariable: GlobalVariables.SetFloatValue(varID, amount); break;
            }
            if (uiSlider != null && uiSlider.value != amount) uiSlider.value = amount;
            KickStarter.eventManager.Call_OnMenuElementClick(parentMenu, this, 0, 1);
            if (actionListOnChange != null) AdvGame.RunActionListAsset(actionListOnChange);
        }

        /** Game-added: sets the amount as a player's change would. */
        public void ChangeValue(float newValue) { SetValue(newValue); }

        public override void PreDisplay(int _slot, int languageNumber, bool isActive)
        {
            switch (sliderType)
            {
                case AC_SliderType.Music: amount = Options.GetMusicVolume(); break;
                case AC_SliderType.SFX: amount = Options.GetSFXVolume(); break;
                case AC_SliderType.Speech: amount = Options.GetSpeechVolume(); break;
                case AC_SliderType.Master: amount = Options.GetMasterVolume(); break;
            }
            if (uiSlider != null && uiSlider.value != amount) uiSlider.value = amount;
        }
    }

    /** A text input element on a UI InputField. */
    public partial class MenuInput : MenuElement
    {
        public InputField uiInput;
        public string label = "";

        public override void LoadUnityUI(Menu _menu, Canvas canvas)
        {
            base.LoadUnityUI(_menu, canvas);
            if (uiInput == null) uiInput = LinkUIElement<InputField>(canvas);
        }

        public override Selectable GetSelectable(int slotIndex = 0) { return uiInput; }

        public void SetLabel(string text) { label = text; if (uiInput != null) uiInput.text = text; }
    }

    /** A graphic element on a UI Image. */
    public partial class MenuGraphic : MenuElement
    {
        public Image uiImage;
        public CursorIconBase graphic;

        public override void Declare() { base.Declare(); isClickable = false; }

        public override void LoadUnityUI(Menu _menu, Canvas canvas)
        {
            base.LoadUnityUI(_menu, canvas);
            if (uiImage == null) uiImage = LinkUIElement<Image>(canvas);
        }

        protected override IEnumerable<GameObject> UIObjects() { if (uiImage != null) yield return uiImage.gameObject; }

        public override void SetColor(Color color) { if (uiImage != null) uiImage.color = color; }
    }

    /** A cycle element: steps through a list of options on a UI Button. */
    public partial class MenuCycle : MenuElement
    {
        public UnityEngine.UI.Button uiButton;
        public string[] optionsArray = new string[0];
        public int selected;
        public AC_CycleType cycleType = AC_CycleType.CustomScript;
        public int varID;

        public override void LoadUnityUI(Menu _menu, Canvas canvas)
        {
            base.LoadUnityUI(_menu, canvas);
            if (uiButton == null) uiButton = LinkUIElement<UnityEngine.UI.Button>(canvas);
            if (uiButton != null) CreateUIEvent(uiButton, _menu);
        }

        public override Selectable GetSelectable(int slotIndex = 0) { return uiButton; }

        public override void ProcessClick(Menu _menu, int _slot, MouseState _mouseState)
        {
            if (!isClickable || optionsArray.Length == 0) return;
            selected = (selected + 1) % optionsArray.Length;
            if (cycleType == AC_CycleType.Language) Options.SetLanguage(selected);
            if (cycleType == AC_CycleType.Variable) GlobalVariables.SetIntegerValue(varID, selected);
            base.ProcessClick(_menu, _slot, _mouseState);
        }
    }

    /** One UI slot of a multi-slot element (inventory box, saves list, slot collection). */
    [System.Serializable]
    public partial class UISlot
    {
        public UnityEngine.UI.Button uiButton;
        public int uiButtonID;
        public Text uiText;
        public Image uiImage;
        public Sprite sprite;

        public void LinkUIElements(Canvas canvas, LinkUIGraphic linkUIGraphic, Texture2D emptySlotTexture = null)
        {
            // linkUIGraphic and emptySlotTexture are ignored, where Adventure Creator uses them to
            // choose which graphic shows the slot and what an empty slot shows. Here the text and
            // image are the first Text and Image found on or under the button, which can be the
            // button's own background Image.
            if (canvas != null && uiButton == null && uiButtonID != 0)
            {
                foreach (ConstantID c in canvas.GetComponentsInChildren<ConstantID>(true))
                {
                    if (c.constantID == uiButtonID) { uiButton = c.GetComponent<UnityEngine.UI.Button>(); break; }
                }
            }
            if (uiButton != null)
            {
                if (uiText == null) uiText = uiButton.GetComponentInChildren<Text>();
                if (uiImage == null) uiImage = uiButton.GetComponentInChildren<Image>();
            }
        }

        public bool IsSelectable() { return uiButton != null && uiButton.gameObject.activeInHierarchy && uiButton.interactable; }
        public RectTransform GetRectTransform() { return uiButton != null ? uiButton.GetComponent<RectTransform>() : null; }
        public void SetText(string text) { if (uiText != null) uiText.text = text; }
        public void SetImage(Sprite s) { sprite = s; if (uiImage != null) uiImage.sprite = s; }
        public void SetInteractable(bool state) { if (uiButton != null) uiButton.interactable = state; }
        public void ShowUIElement(UIHideStyle hideStyle) { ShowUIElement(UISelectableHideStyle.DisableObject); }
        public void HideUIElement(UIHideStyle hideStyle)
        {
            if (hideStyle == UIHideStyle.ClearContent) { SetText(""); SetImage(null); }
            else HideUIElement(UISelectableHideStyle.DisableObject);
        }
        public void ShowUIElement(UISelectableHideStyle hideStyle) { if (uiButton != null) { uiButton.gameObject.SetActive(true); uiButton.interactable = true; } }
        public void HideUIElement(UISelectableHideStyle hideStyle)
        {
            if (uiButton == null) return;
            if (hideStyle == UISelectableHideStyle.DisableInteractability) uiButton.interactable = false; else uiButton.gameObject.SetActive(false);
        }
    }

    /** An inventory box: one slot per carried item (from RuntimeInventory.localItems), an offset to scroll; a click selects the slot's item (or deselects it). */
    public partial class MenuInventoryBox : MenuElement
    {
        public UISlot[] uiSlots = new UISlot[0];
        public AC_InventoryBoxType inventoryBoxType = AC_InventoryBoxType.Default;
        public int maxSlots = 10;
        public bool limitToCategory;
        public List<int> categoryIDs = new List<int>();
        protected int offset;
        public List<InvItem> items = new List<InvItem>();

        public override void LoadUnityUI(Menu _menu, Canvas canvas)
        {
            base.LoadUnityUI(_menu, canvas);
            for (int i = 0; i < uiSlots.Length; i++)
            {
                uiSlots[i].LinkUIElements(canvas, LinkUIGraphic.ImageComponent);
                CreateUIEvent(uiSlots[i].uiButton, _menu, UIPointerState.PointerClick, i);
            }
        }

        public override Selectable GetSelectable(int slotIndex = 0) { return slotIndex >= 0 && slotIndex < uiSlots.Length ? uiSlots[slotIndex].uiButton : null; }

        void GatherItems()
        {
            if (inventoryBoxType == AC_InventoryBoxType.Default && KickStarter.runtimeInventory != null)
            {
                items = KickStarter.runtimeInventory.localItems.FindAll(i => !limitToCategory || categoryIDs.Contains(i.binID));
            }
            numSlots = Mathf.Min(uiSlots.Length > 0 ? uiSlots.Length : maxSlots, Mathf.Max(0, items.Count - offset));
        }

        public override void RecalculateSize(MenuSource source) { GatherItems(); }

        public override void PreDisplay(int _slot, int languageNumber, bool isActive)
        {
            GatherItems();
            for (int i = 0; i < uiSlots.Length; i++)
            {
                InvItem item = GetItem(i);
                if (item != null) { uiSlots[i].ShowUIElement(uiSelectableHideStyle); uiSlots[i].SetText(item.GetLabel(languageNumber)); }
                else uiSlots[i].HideUIElement(uiSelectableHideStyle);
            }
        }

        public override string GetLabel(int slot, int languageNumber) { InvItem item = GetItem(slot); return item != null ? item.GetLabel(languageNumber) : ""; }
        public override string GetHotspotLabelOverride(int _slot, int _language) { return GetLabel(_slot, _language); }

        public override void ProcessClick(Menu _menu, int _slot, MouseState _mouseState)
        {
            if (!isClickable) return;
            GatherItems();
            InvItem item = GetItem(_slot);
            RuntimeInventory inv = KickStarter.runtimeInventory;
            if (inv != null && inventoryBoxType == AC_InventoryBoxType.Default && _mouseState == MouseState.SingleClick)
            {
                if (item == null || inv.SelectedItem == item) inv.SetNull();
                else inv.SelectItem(item);
            }
            base.ProcessClick(_menu, _slot, _mouseState);
        }

        public InvItem GetItem(int _slot) { int i = _slot + offset; return i >= 0 && i < items.Count ? items[i] : null; }
        public bool CanBeShifted(AC_ShiftInventory shiftType) { return shiftType == AC_ShiftInventory.ShiftPrevious ? offset > 0 : offset + maxSlots < items.Count; }

        public void Shift(AC_ShiftInventory shiftType, int amount)
        {
            if (!CanBeShifted(shiftType)) return;
            offset = Mathf.Clamp(offset + (shiftType == AC_ShiftInventory.ShiftNext ? amount : -amount), 0, Mathf.Max(0, items.Count - maxSlots));
            KickStarter.eventManager.Call_OnMenuElementShift(this, shiftType);
        }

        public int GetOffset() { return offset; }
        public void ResetOffset() { offset = 0; }
    }

    /** A saves list: one slot per found save file. */
    public partial class MenuSavesList : MenuElement
    {
        public UISlot[] uiSlots = new UISlot[0];
        public int maxSlots = 5;
        protected int offset;
        int selectedSlot = -1;
        /** The slot last clicked. */
        public int eventSlot = -1;

        public override void LoadUnityUI(Menu _menu, Canvas canvas)
        {
            base.LoadUnityUI(_menu, canvas);
            for (int i = 0; i < uiSlots.Length; i++)
            {
                uiSlots[i].LinkUIElements(canvas, LinkUIGraphic.ImageComponent);
                CreateUIEvent(uiSlots[i].uiButton, _menu, UIPointerState.PointerClick, i);
            }
        }

        public override Selectable GetSelectable(int slotIndex = 0) { return slotIndex >= 0 && slotIndex < uiSlots.Length ? uiSlots[slotIndex].uiButton : null; }

        public override void PreDisplay(int _slot, int languageNumber, bool isActive)
        {
            List<SaveFile> files = KickStarter.saveSystem.foundSaveFiles;
            numSlots = Mathf.Min(maxSlots, Mathf.Max(0, files.Count - offset));
            for (int i = 0; i < uiSlots.Length; i++)
            {
                if (i < numSlots) { uiSlots[i].ShowUIElement(uiSelectableHideStyle); uiSlots[i].SetText(files[i + offset].label); }
                else uiSlots[i].HideUIElement(uiSelectableHideStyle);
            }
        }

        public override string GetLabel(int slot, int languageNumber)
        {
            List<SaveFile> files = KickStarter.saveSystem.foundSaveFiles;
            int i = slot + offset;
            return i >= 0 && i < files.Count ? files[i].label : "";
        }

        public override void ProcessClick(Menu _menu, int _slot, MouseState _mouseState)
        {
            eventSlot = _slot;
            base.ProcessClick(_menu, _slot, _mouseState);
        }

        public void SetSelected(int slot) { selectedSlot = slot; }
        public int GetOffset() { return offset; }
    }
}
