/*
 * A save-list button that keeps its own colour state, so the chosen save slot stays tinted as
 * Selected while keyboard or controller focus is shown as Highlighted. Update watches the parent
 * saves list's event slot to set or clear Selected. DoStateTransition replaces Unity's tinting,
 * and UpdateColor applies the colour and records the state that IsSaveHighlighted reports.
 */
using AC;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

public class SaveGameButton : Button
{
	int saveIndex;
	MenuSavesList parentSavesList;
	/// <summary>
	/// This is the state last drawn by UpdateColor rather than Unity's own selection state, and the
	/// scroll-focus code reads it through IsSaveHighlighted.
	/// </summary>
	SelectionState currentState;

	public bool IsSaveHighlighted => currentState == SelectionState.Highlighted;
	#region Public methods

	protected override void OnEnable()
	{
		// The colour is reset instantly before the base enable, so a reused button does not keep
		// the tint from its previous slot.
		UpdateColor(SelectionState.Normal, true);
		base.OnEnable();
	}

	public void SetSaveIndex(MenuSavesList savesList, int index)
	{
		parentSavesList = savesList;
		saveIndex = index;
	}

	public void Update()
	{
		// A slot counts as chosen when the parent list's event slot equals this button's index.
		// Without SetSaveIndex, a button is never chosen.
		bool isSelectedSaveSlot =
			parentSavesList != null &&
			parentSavesList.eventSlot == saveIndex;
		if (isSelectedSaveSlot && currentState != SelectionState.Selected)
		{
			UpdateColor(SelectionState.Selected, false);
		}
		else if (!isSelectedSaveSlot && currentState == SelectionState.Selected)
		{
			UpdateColor(SelectionState.Normal, false);
		}
	}

	protected override void DoStateTransition(SelectionState state, bool instant)
	{
		// With keyboard or controller, Unity's focused Selected state is drawn with the highlight
		// colour, so the selected colour stays reserved for the chosen save.
		if (KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController && state == SelectionState.Selected)
		{
			UpdateColor(SelectionState.Highlighted, instant);
		}
		else if (currentState != SelectionState.Selected && state == SelectionState.Highlighted)
		{
			UpdateColor(SelectionState.Highlighted, instant);
		}

		// A Normal transition clears the tint even on the chosen slot, and the next Update puts
		// Selected back.
		if (state == SelectionState.Normal)
		{
			UpdateColor(SelectionState.Normal, instant);
		}
	}

	private void UpdateColor(SelectionState state, bool instant)
	{
		currentState = state;
		Color tintColor = state switch
		{
			SelectionState.Highlighted => colors.highlightedColor,
			SelectionState.Selected => colors.selectedColor,
			_ => colors.normalColor,
		};

		if (gameObject.activeInHierarchy && targetGraphic != null)
		{
			// The fade ignores the time scale, so it still plays in a paused menu. A duration of 0
			// applies the colour at once.
			targetGraphic.CrossFadeColor(tintColor * this.colors.colorMultiplier, instant ? 0 : this.colors.fadeDuration, ignoreTimeScale: true, useAlpha: true);
		}
	}

	//The below overrides are only needed in case there are multiple layout groups in the scrollview
	//This is currently not the case so it is not needed, but difficult to find documentation about it so keeping it here in case needed later on
	//See https://forum.unity.com/threads/gamepad-based-navigation-discussion.486862/page-2
	//and https://forum.unity.com/threads/ui-navigation-not-working-properly-with-scroll-view.848368/#post-5573895
	
	public override Selectable FindSelectableOnUp()
	{
		// An explicit navigation target is used when one is set. Otherwise Unity's automatic
		// search is used.
		if (navigation.selectOnUp != null)
		{
			return navigation.selectOnUp;
		}

		return base.FindSelectableOnUp();
	}

	public override Selectable FindSelectableOnDown()
	{
		if (navigation.selectOnDown != null)
		{
			// explicit
			return navigation.selectOnDown;
		}

		return base.FindSelectableOnDown();
	}

	public override Selectable FindSelectableOnLeft()
	{
		if (navigation.selectOnLeft != null)
		{
			// explicit
			return navigation.selectOnLeft;
		}

		return base.FindSelectableOnLeft();
	}
	
	public override Selectable FindSelectableOnRight()
	{
		if (navigation.selectOnRight != null)
		{
			// explicit
			return navigation.selectOnRight;
		}
		
		return base.FindSelectableOnRight();
	}
	
	#endregion
}
