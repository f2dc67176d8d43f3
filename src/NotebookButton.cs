/*
 * Notebook entry button that forwards left-button drags to a NoteDrag and adjusts its own visual
 * state changes. Highlights are suppressed during cutscenes and pause and flattened on touch
 * screens. The last visible state is remembered so a highlight under the cursor can be restored
 * when the button is re-enabled.
 */
using AC;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

public class NotebookButton : Button, IDragHandler, IBeginDragHandler, IEndDragHandler
{
	protected override void DoStateTransition(Selectable.SelectionState state, bool instant)
	{
		if (KickStarter.stateHandler != null && (KickStarter.stateHandler.gameState == GameState.Cutscene || KickStarter.stateHandler.gameState == GameState.Paused))
		{
			// Forces the normal look while a cutscene or pause runs, so hovered notes don't appear
			// highlighted.
			state = SelectionState.Normal;
		}
		base.DoStateTransition(state, instant);
		if (KickStarter.settingsManager.inputMethod == InputMethod.TouchScreen)
		{
			ColorBlock colors = base.colors;
			// On touch input, highlighted and pressed colours, and sprites under sprite swap, are
			// made to match normal so touches leave no highlight.
			colors.highlightedColor = (colors.pressedColor = colors.normalColor);
			base.colors = colors;
			if (base.transition == Transition.SpriteSwap)
			{
				SpriteState spriteState = base.spriteState;
				spriteState.highlightedSprite = (spriteState.pressedSprite = null);
				base.spriteState = spriteState;
			}
		}
		if (selectionArrowPlacement != null)
		{
			// The selection arrow appears only for keyboard or controller selection.
			if (state == SelectionState.Selected && KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController)
			{
				selectionArrowPlacement.Show();
			}
			else
			{
				selectionArrowPlacement.Hide();
			}
		}
		// States set while inactive or disabled are not recorded, so OnEnable sees the state from
		// before the button was hidden.
		if (base.gameObject.activeInHierarchy && state != SelectionState.Disabled)
		{
			lastActiveState = state;
		}
	}

	protected override void OnEnable()
	{
		selectionArrowPlacement = GetComponentInChildren<SelectionArrowPlacement>();
		if (selectionArrowPlacement != null)
		{
			selectionArrowPlacement.SetColor(base.colors.selectedColor);
		}
		// Re-enable highlight because we just re-enabled this button. Check happens so we don't highlight buttons when
		// player isn't using a mouse & can use keyboard to select note
		if (lastActiveState == SelectionState.Highlighted && RectTransformUtility.RectangleContainsScreenPoint(GetComponent<RectTransform>(), Menu.ConvertScreenPosToUIPos(KickStarter.playerInput.GetInvertedMouse(), true), Cameras.GetCamRender()))
		{
			OnPointerEnter(new PointerEventData(EventSystem.current) { pointerEnter = gameObject });
		}
		base.OnEnable();
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		// End and drag events are still forwarded for other buttons; NoteDrag ignores them because
		// no drag was started.
		if (eventData.button != PointerEventData.InputButton.Left) return;
		NoteDrag.BeginDrag(this);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		NoteDrag.EndDrag(this);
	}

	public void OnDrag(PointerEventData eventData)
	{
		NoteDrag.OnDrag(this);
	}

	public NoteDrag NoteDrag;
	public Image Mask;
	private Text text;
	private SelectionArrowPlacement selectionArrowPlacement;
	private Selectable.SelectionState lastActiveState;
	/// <summary>
	/// NoteDrag casts this to eClue when the note is dropped on a hotspot.
	/// </summary>
	public int noteID;
}
