/*
 * Handles selection in the LibraryComputer search results. A clicked result is highlighted and all
 * others are cleared, its translated info text is shown, its index is stored in SelectedResult,
 * and the ResultSelected action list runs with the result key. Menu elements are found once and
 * cached, and the click handler is subscribed only between the late enable and the late disable.
 */
using System.Collections.Generic;
using System.Linq;
using AC;
using UnityEngine;
using UnityEngine.UI;

public class SearchResultSelection : LateEnabledBehaviour
{
	public TranslationTexts ResultTexts;
	public Variables Variables;
	public CallAL ResultSelected;
	public CustomScrollRect ResultsScrollRect;
	public CustomScrollRect InfoScrollRect;

	MenuSlotCollection resultsElement;
	MenuLabel infoElement;
	List<SelectionStyling> backgroundSelectables;

	private bool hasReadElements = false;

	protected override void OnLateEnable()
	{
		// The elements are read before subscribing, so that the click handler always has
		// resultsElement to compare against.
		ReadElements();
		KickStarter.eventManager.OnMenuElementClick += SearchResultClicked;
	}

	protected override void OnLateDisable()
	{
		KickStarter.eventManager.OnMenuElementClick -= SearchResultClicked;
	}

	#region Public methods

	/// <summary>
	/// Restores the stored selection and scrolls to it. With 5 visible results and selection 2, the
	/// position is 1 - 2/4 = 0.5, the middle of the list, since 1 is the top.
	/// </summary>
	public void LoadSavedSearch()
	{
		int selection = Variables.GetVariable("SelectedResult").IntegerValue;
		// Clearing first resets the info label and writes -1 to SelectedResult. SetSelection then
		// writes the restored index back.
		ResetSelection();
		SetSelection(selection);

		var numResults = backgroundSelectables.Count(x => x.gameObject.activeSelf);
		ResultsScrollRect.verticalNormalizedPosition = 1f - selection /  (numResults - 1f);
	}
	#endregion
	#region Private methods

	private void ReadElements()
	{
		// The lookups run once, because both OnLateEnable and ResetSelection call this method.
		if (hasReadElements)
		{
			return;
		}
		resultsElement = PlayerMenus.GetElementWithName("LibraryComputer", "SearchResults") as MenuSlotCollection;
		infoElement = PlayerMenus.GetElementWithName("LibraryComputer", "SearchInfo") as MenuLabel;
		// Each results slot must have a SelectionStyling component on its button, and the list
		// index matches the slot number.
		backgroundSelectables = resultsElement.uiSlots.Select(x => x.uiButton.GetComponent<SelectionStyling>()).ToList();
		hasReadElements = true;
	}

	private void SearchResultClicked(Menu _menu, MenuElement _element, int _slot, int buttonpressed)
	{
		if (_element != resultsElement)
		{
			return;
		}
		SetSelection(_slot);
	}

	private void SetSelection(int _slot)
	{ 
		for (int i = 0; i < backgroundSelectables.Count; i++)
		{
			if (i == _slot)
			{
				backgroundSelectables[i].Select();
				var searchLineInfo = resultsElement.GetSelectable(_slot).GetComponent<SearchLineInfo>();
				if(searchLineInfo == null)
				{
					Debug.LogWarning("Search result has a result key that doesn't have a corresponding info text!");
					// Without info, the slot stays highlighted, but the label, the variable and
					// the action list are left unchanged for it.
					continue;
				}
				var text = ResultTexts.GetTranslation(searchLineInfo.Key);
				infoElement.label = text.Text;
				infoElement.lineID = text.LineID;
				infoElement.IgnoreTranslation = false;
				InfoScrollRect.ResetScroll();
				Variables.GetVariable("SelectedResult").SetValue(i, SetVarMethod.SetValue);
				// The action list is optional, and the key is passed as its first parameter only
				// when one is assigned.
				if (ResultSelected)
				{
					ResultSelected.SetParameter(0, searchLineInfo.Key);
					ResultSelected.Call("Search result selected");
				}
			}
			else
			{
				backgroundSelectables[i].Deselect();
			}
		}
	}

	public void ResetSelection()
	{
		ReadElements();
		backgroundSelectables.ForEach(x => x.Deselect());
		Variables.GetVariable("SelectedResult").SetValue(-1, SetVarMethod.SetValue);
		// A single space is used instead of an empty label, and translation is turned off, so the
		// blank text is not looked up.
		infoElement.label = " ";
		infoElement.lineID = -1;
		infoElement.IgnoreTranslation = true;
	}
	#endregion
}
