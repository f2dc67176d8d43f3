/*
 * Extends Unity's InputField to work with controllers and an in-game virtual keyboard menu.
 * Pressing "InteractionA" on a selected field, or selecting it under touch input, opens the
 * "VirtualKeyboard" menu and gives this field to its VirtualKeyboardSwitcher. Password fields
 * switch to the standard input type while it is open, and MenuTurnedOff undoes all of this and
 * raises VirtualKeyboardClosed. Characters seen in OnGUI are held in expectedAdded and appended in
 * LateUpdate if Append did not consume them. It also supplies caret positions for CustomCaret and
 * keeps the text selection collapsed.
 */
using AC;
using System;
using Action = System.Action;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CustomInputField : InputField
{
    /// <summary>
    /// Raised from MenuTurnedOff after the virtual keyboard menu closes and the input type is
    /// restored.
    /// </summary>
    public Action VirtualKeyboardClosed;

    public bool IsShowingVirtualKeyboard { get; private set; }

    public bool IsSelected
    {
        get
        {
            return KickStarter.playerMenus.EventSystem.currentSelectedGameObject == gameObject;
        }
    }

    private LayoutElement layoutElement;
    private LayoutElement textLayoutElement;
    private InputType? previousInputType;

    /// <summary>
    /// Holds a character typed this frame until LateUpdate, with '\0' meaning none is pending.
    /// Append clears it when the base field inserts the same character, so it is not inserted
    /// twice.
    /// </summary>
    private char expectedAdded;
    /// <summary>
    /// Set by OnSelect so that the next LateUpdate moves the caret to the end of the text.
    /// </summary>
    private bool moveToEndNextLateUpdate = false;

    protected override void OnEnable()
    {
        if (Application.isPlaying)
        {
            // Only subscribed in play mode; OnDisable unsubscribes whenever the event manager
            // exists.
            KickStarter.eventManager.OnMenuTurnOff += MenuTurnedOff;
        }

        this.layoutElement = GetComponent<LayoutElement>();
        this.textLayoutElement = textComponent.GetComponent<LayoutElement>();

        base.OnEnable();
    }

    protected override void Append(char input)
    {
        if (expectedAdded == input)
            expectedAdded = '\0';
        base.Append(input);
    }

    protected override void OnDisable()
    {
        if (KickStarter.eventManager)
        {
            KickStarter.eventManager.OnMenuTurnOff -= MenuTurnedOff;
        }

        if (KickStarter.playerInput != null)
        {
            // Releases the highlight block set in OnSelect, so disabling the field while it is
            // selected does not leave highlights blocked.
            KickStarter.playerInput.ShouldBlockHighlights = false;
        }

        base.OnDisable();
    }

    public void Update()
    {
        if (!Application.isPlaying || !IsSelected)
        {
            return;
        }

        // The virtual keyboard opens only from normal play or the paused state.
        bool canTriggerVirtualKeyboard =
            KickStarter.stateHandler.gameState == GameState.Normal || KickStarter.stateHandler.gameState == GameState.Paused;
        if (canTriggerVirtualKeyboard)
        {
            if (KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController && KickStarter.playerInput.InputGetButtonDown("InteractionA"))
            {
                StartCoroutine(ShowVirtualKeyboard());
            }
        }
    }

    public void OnGUI()
    {
        Event e = Event.current;
        // On single-line fields a newline is dropped before it can become a pending character.
        if (this.lineType == LineType.SingleLine && e.character == '\n')
            return;
        // Escape is marked used, so later GUI handlers see it as consumed.
        if (e.keyCode == KeyCode.Escape && e.type == EventType.KeyDown)
            e.Use();
        else if (e != null && e.type == EventType.KeyDown && e.character != 0 && e.character != '\b' && this.isFocused)
            expectedAdded = e.character;
    }

    public IEnumerator ShowVirtualKeyboard()
    {
        Menu virtualKeyboardMenu = PlayerMenus.GetMenuWithName("VirtualKeyboard");
        
        // If the menu is already open nothing happens, so repeated presses neither reselect nor
        // move the caret.
        if (!virtualKeyboardMenu.IsOn())
        {
            ToggleInv.DisableInventory();

            this.Select();
            // Selecting the element will cause the focus change to happen on the next frame, setting the
            // caret to position 0 - which triggers OnValueChanged because it gets bounded to 0. As a
            // result we need to wait another frame before setting the caret to the end, otherwise it
            // will be clamped back to 0 and the change will have no effect.
            yield return null;
            this.caretPosition = this.text.Length;
            // The switcher found in the menu's runtime canvas gets this field as its typing
            // target.
            virtualKeyboardMenu.LoadedRuntimeCanvas.GetComponentInChildren<VirtualKeyboardSwitcher>().SetInputTarget(this);

            virtualKeyboardMenu.TurnOn(true, 0f);

            IsShowingVirtualKeyboard = true;
            // overrideExitArrow and the inventory are restored in MenuTurnedOff.
            PlayerMenus.overrideExitArrow = true;

            TemporarilyUseStandardInputType();
        }
    }

    public override void OnSelect(BaseEventData eventData)
    {
        KickStarter.playerInput.ShouldBlockHighlights = true;

        // Under touch input the in-game keyboard opens on select, since UseDeviceVirtualKeyboard
        // returns false.
        if (KickStarter.settingsManager.inputMethod == InputMethod.TouchScreen && !UseDeviceVirtualKeyboard())
        {
            StartCoroutine(ShowVirtualKeyboard());
        }

        // Setting content type backfires if using devices' virtual keyboard, so return to standard type when focused/deselected
        if (this.inputType == InputType.Password && KickStarter.settingsManager.inputMethod == InputMethod.TouchScreen)
        {
            TemporarilyUseStandardInputType();
        }

        base.OnSelect(eventData);
        this.moveToEndNextLateUpdate = true;
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        expectedAdded = '\0';
        KickStarter.playerInput.ShouldBlockHighlights = false;

        if (previousInputType != null && KickStarter.settingsManager.inputMethod == InputMethod.TouchScreen && UseDeviceVirtualKeyboard())
        {
            ResetToPreviousInputType();
        }

        base.OnDeselect(eventData);
    }

    protected override void LateUpdate()
    {
        // A character that OnGUI saw but Append never received is inserted here once; the pending
        // value is then cleared either way.
        if (expectedAdded != '\0')
        {
            Append(expectedAdded);
        }
        expectedAdded = '\0';

        // Ensure background is large enough to display the whole inputted text and isn't truncated
        if (this.layoutElement != null && this.textLayoutElement != null)
        {
            // Adds 4 units of padding over the text's preferred height.
            this.layoutElement.preferredHeight = this.textLayoutElement.preferredHeight + 4;
        }

        // With UseDeviceVirtualKeyboard returning false, the base LateUpdate runs only under
        // mouse-and-keyboard input.
        if (KickStarter.settingsManager.inputMethod == InputMethod.MouseAndKeyboard || UseDeviceVirtualKeyboard())
        {
            base.LateUpdate();
        }

        if (this.moveToEndNextLateUpdate)
        {
            // Moves to the end without extending the selection, because shift is false.
            this.MoveTextEnd(false);
            this.moveToEndNextLateUpdate = false;
        }

        RemoveSelection();
    }

    private void RemoveSelection()
    {
        if (isFocused)
        {
            // Collapses any selection onto the caret each frame, so text is never highlighted and
            // typing never replaces a range.
            this.selectionAnchorPosition = this.selectionFocusPosition;
        }
    }

    private void MenuTurnedOff(Menu _menu, bool isinstant)
    {
        // Reacts only to the menu titled "VirtualKeyboard"; other menus turning off are ignored.
        if (_menu.title == "VirtualKeyboard")
        {
            ToggleInv.EnableInventory();

            IsShowingVirtualKeyboard = false;
            PlayerMenus.overrideExitArrow = false;
            ResetToPreviousInputType();
            if (VirtualKeyboardClosed != null)
            {
                VirtualKeyboardClosed();
            }

            // Redraws the label so the restored input type, such as password masking, shows.
            ForceLabelUpdate();
        }
    }

    private void TemporarilyUseStandardInputType()
    {
        // Saves the original type only once, so a second call cannot overwrite it with Standard.
        if (!previousInputType.HasValue)
        {
            previousInputType = inputType;
            inputType = InputType.Standard;
        }
    }

    private void ResetToPreviousInputType()
    {
        if (previousInputType != null)
        {
            inputType = previousInputType.Value;
            previousInputType = null;
        }
    }

    public bool UseDeviceVirtualKeyboard()
    {
        return false;
    } 

    public Vector2 GetCaretPosition()
    {
        // Password fields skip text layout and assume 6 units per character, so a caret after 4
        // characters sits at x = 24.
        if (this.contentType == ContentType.Password)
        {
            // HACK : take the selection cursor position (a number from 0 to len) and use that to transform the input text pixels
            return new Vector2(this.selectionFocusPosition * 6, 0);
        }
        else
        {
            TextGenerationSettings settings = this.m_TextComponent.GetGenerationSettings(this.m_TextComponent.rectTransform.rect.size);
            // Rebuilds the cached layout for the current text so that character positions match
            // what is shown.
            cachedInputTextGenerator.PopulateWithErrors(text, settings, gameObject);
            // Measured from the first character's cursor position, giving an offset from the start
            // of the text.
            return GetCharacterPosition(this.selectionFocusPosition) - GetCharacterPosition(0);
        }
    }

    private Vector2 GetCharacterPosition(int position)
    {
        // Indices outside the generated characters give zero instead of throwing.
        if (position < 0 || position >= this.cachedInputTextGenerator.characterCount)
            return Vector2.zero;

        // Divided by pixelsPerUnit to turn generator pixels into the text's local units.
        return this.cachedInputTextGenerator.characters[position].cursorPos / m_TextComponent.pixelsPerUnit;
    }

    public override Selectable FindSelectableOnUp()
    {
        return this.GetNavInteractable(this.navigation.selectOnUp, base.FindSelectable(Vector3.up));
    }

    public override Selectable FindSelectableOnDown()
    {
        return this.GetNavInteractable(this.navigation.selectOnDown, base.FindSelectable(Vector3.down));
    }

    public override Selectable FindSelectableOnLeft()
    {
        return this.GetNavInteractable(this.navigation.selectOnLeft, base.FindSelectable(Vector3.left));
    }

    public override Selectable FindSelectableOnRight()
    {
        return this.GetNavInteractable(this.navigation.selectOnRight, base.FindSelectable(Vector3.right));
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        // Selects the field through the event system first, so a press also gives it selection.
        EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        base.OnPointerDown(eventData);

        Vector2 localMousePos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.textComponent.rectTransform, eventData.pointerPressRaycast.screenPosition, Cameras.GetCamRender(), out localMousePos);
        // Puts both caret and selection anchor at the clicked character, shifted by m_DrawStart
        // for text scrolled out of view. Because the two are equal, nothing is selected.
        this.caretSelectPositionInternal = this.caretPositionInternal = this.GetCharacterIndexFromPosition(localMousePos) + this.m_DrawStart;
        this.UpdateLabel();

        // Marks the event used so later handlers skip it.
        eventData.Use();
    }
}
