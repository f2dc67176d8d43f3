/*
 * A Unity UI Button adapted for Adventure Creator menus played by mouse, touch and controller.
 * DoStateTransition reworks each requested look: it can hold back Disabled during cutscenes until
 * Update applies it, tints Text graphics itself, and selects or deselects an attached Hotspot to
 * follow controller focus. Pointer enter and exit keep isHighlighted and the cursor override in
 * step.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CustomButton : Button
{
    public bool isHighlighted;

    /// <summary>
    /// This is the last state actually applied; a held-back transition leaves it unchanged.
    /// </summary>
    private SelectionState lastState;
    /// <summary>
    /// Lets the first transition after an enable apply Disabled even during a cutscene.
    /// </summary>
    private bool justWasEnabled;

    /// <summary>
    /// Runs on every controller move, with the direction in its first integer parameter.
    /// </summary>
    public AC.ActionListAsset alNavigation;

    public bool useAlphaHitDetection = false;

    /// <summary>
    /// Set when a Disabled look was held back during a cutscene, so that Update can apply it later.
    /// </summary>
    private bool checkStateAfterCutscene = false;
  

    /// <summary>
    /// Set by ForceUpdateState so the next transition skips the cutscene hold.
    /// </summary>
    private bool forceUpdateNext;

    /// <summary>
    /// Applies the cutscene hold to mouse and touch too, not just keyboard or controller.
    /// </summary>
    public bool doNotDisableDuringCutscenes = false;

    public bool IsPressed
    {
        get
        {
            return base.IsPressed();
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
			
        isHighlighted = true;
		// -1 means no override; any other value makes Adventure Creator show that cursor ID while
		// the pointer is over the button.
		if(overrideCursorID!=-1)AC.KickStarter.playerMenus.overrideElementOverCursorID = overrideCursorID;
        base.OnPointerEnter(eventData);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        isHighlighted = false;
		if(overrideCursorID!=-1)AC.KickStarter.playerMenus.overrideElementOverCursorID = -1;
        base.OnPointerExit(eventData);
    }

    protected override void Start()
    {
        if (useAlphaHitDetection)
        {
            var image = GetComponent<Image>();

            // Pixels with alpha below this threshold ignore raycasts, so only the visibly drawn
            // parts take clicks.
            if (image)
                image.alphaHitTestMinimumThreshold = 0.001f;
        }
    }

    protected override void OnEnable()
    {
        justWasEnabled = true;
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        // Clears the cursor override set on hover, so a disabled button leaves none behind.
        if (isHighlighted)
            AC.KickStarter.playerMenus.overrideElementOverCursorID = -1;

        isHighlighted = false;
        base.OnDisable();
    }

    public void Update()
    {
        // Applies the held-back Disabled look once the cutscene is over, but only if the button is
        // still not interactable.
        if (checkStateAfterCutscene && !interactable && AC.KickStarter.stateHandler.gameState != AC.GameState.Cutscene)
        {
            DoStateTransition(SelectionState.Disabled, false);
            checkStateAfterCutscene = false;
        }
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        // Outside play mode no transition runs, since the later steps read Adventure Creator's
        // runtime state.
        if (!Application.isPlaying)
            return;

        if (IsIncorrectNormalState(state))
            state = SelectionState.Selected;
		if(AC.KickStarter.settingsManager.inputMethod == AC.InputMethod.KeyboardOrController || doNotDisableDuringCutscenes)
		{
				// Example: on controller, a cutscene makes the button non-interactable. The
				// Disabled request returns here, and the button keeps its look and lastState;
				// Update then applies Disabled after the cutscene. A forced update, or the first
				// transition after enabling, goes through instead.
				if (!forceUpdateNext && state == SelectionState.Disabled && AC.KickStarter.stateHandler.gameState == AC.GameState.Cutscene && !justWasEnabled)
				{
					checkStateAfterCutscene = true;
					return;
				}
				
		}
        forceUpdateNext = false;

		// ?  If we are using keyboard or controller, do not show the highlight hover color.
        if (state == SelectionState.Highlighted && AC.KickStarter.settingsManager.inputMethod == AC.InputMethod.KeyboardOrController)
            state = SelectionState.Normal;

        justWasEnabled = false;

        // Text graphics are tinted here; other graphics and transitions use Unity's own handling.
        if (targetGraphic != null && transition == Transition.ColorTint && targetGraphic as Text)
        {
            DoTextTint(state, instant);
        }
        else
        {
            base.DoStateTransition(state, instant);
        }

        var hotspot = GetComponent<AC.Hotspot>();
        if (hotspot != null && AC.KickStarter.settingsManager.inputMethod == AC.InputMethod.KeyboardOrController)
        {
            // Only a Selected state outside a cutscene selects the hotspot; any other state, or
            // any state during a cutscene, deselects it.
            if (state == SelectionState.Selected && AC.KickStarter.stateHandler.gameState != AC.GameState.Cutscene)
            {
                hotspot.Select();
            }
            else
            {
                hotspot.Deselect();
            }
        }

        // ?  Update lastSate so we can track the previous state.
        lastState = state;
    }

    private bool IsIncorrectNormalState(SelectionState state)
    {
        // If we are running and going from disabled to normal and the button is selected, change normal to selected
        return Application.isPlaying && lastState == SelectionState.Disabled &&
            state == SelectionState.Normal &&
            AC.KickStarter.playerMenus.IsEventSystemSelectingObject(gameObject);
    }

    private void DoTextTint(SelectionState state, bool instant)
    {

        // ?  Depending on the new state, choose the correct tint color
        Color tintColor = new Color();

        // ?  If we are using a touch screen, do not show the highlight hover color.
        if (AC.KickStarter.settingsManager.inputMethod == AC.InputMethod.TouchScreen)
        {
            // Touch input always uses the normal colour. It also overwrites the stored highlighted
            // and pressed colours with that colour, so the change lasts for later transitions.
            tintColor = colors.normalColor;

            var newColors = colors;
            newColors.highlightedColor = newColors.pressedColor = newColors.normalColor;
            colors = newColors;

            if (transition == Transition.SpriteSwap)
            {
                var newSpriteState = spriteState;
                newSpriteState.highlightedSprite = newSpriteState.pressedSprite = null;
                spriteState = newSpriteState;
            }
        }
        // ?  Else if we use controller, show the highlight color accordingly.
        else
        {
            switch (state)
            {
                case SelectionState.Normal:
                    tintColor = colors.normalColor;
                    break;
                case SelectionState.Highlighted:
                    tintColor = colors.highlightedColor;
                    break;
                case SelectionState.Selected:
                    tintColor = colors.selectedColor;
                    break;
                case SelectionState.Pressed:
                    tintColor = colors.pressedColor;
                    break;
                case SelectionState.Disabled:
                    tintColor = colors.disabledColor;
                    break;
            }
        }

        // ?  If object is active and we are using a color transition method, start changing the text tint color
        if (gameObject.activeInHierarchy && transition == Transition.ColorTint)
            ColorTween(targetGraphic as Text, tintColor * colors.colorMultiplier, instant);
    }

    /// <summary>
    /// The fade uses unscaled time and includes alpha; instant requests use zero duration. The tint
    /// is already multiplied by colorMultiplier, so a multiplier of 2 doubles every channel, alpha
    /// included.
    /// </summary>
    private void ColorTween(Text text, Color targetColor, bool instant)
    {
        text.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
    }


    // ?  Navigation FIX.
    // ?  Unity was not finding our selectables. GetNavInteractable is an extension method defined
    // ?  in Seletable extensions class.

    public override Selectable FindSelectableOnUp()
    {
        // The explicit navigation target and the automatic direction search result both go to
        // GetNavInteractable, which chooses the neighbour.
        return this.GetNavInteractable(navigation.selectOnUp,
            FindSelectable(Vector3.up));
    }

    public override Selectable FindSelectableOnDown()
    {
        return this.GetNavInteractable(navigation.selectOnDown,
            FindSelectable(Vector3.down));
    }

    public override Selectable FindSelectableOnLeft()
    {
        return this.GetNavInteractable(navigation.selectOnLeft,
            FindSelectable(Vector3.left));
    }

    public override Selectable FindSelectableOnRight()
    {
        return this.GetNavInteractable(navigation.selectOnRight,
            FindSelectable(Vector3.right));
    }

    protected virtual Selectable FindSelectable(Vector3 dir)
    {
        //Uses Unity's original Selectable search method.
        return base.FindSelectable(dir);


    }

    public override void OnMove(AxisEventData eventData)
    {
        if (alNavigation && eventData.moveDir != MoveDirection.None)
        {
            // The direction is written as its MoveDirection integer, so Up gives 1 and Down gives
            // 3. Unity's normal navigation still runs afterwards.
            if (alNavigation.parameters.Count > 0 && alNavigation.parameters[0].IsIntegerBased())
            {
                alNavigation.parameters[0].intValue = (int)eventData.moveDir;
            }

            alNavigation.Interact();
        }

        base.OnMove(eventData);
    }

    public void ForceUpdateState(SpriteState state)
    {
        // The flag must be set first, because assigning a different spriteState triggers a
        // transition. If the value doesn't change, the flag waits for the next transition.
        forceUpdateNext = true;
        spriteState = state;
    }

		// ? Adds the ability to add cursor ID's to buttons 
	public int overrideCursorID = -1;
}
