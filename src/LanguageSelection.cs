/*
 * Drives the Options menu language picker using the next and previous buttons from
 * HorizontalSelection. A selection index is mapped to a speech-manager language index, that
 * language is applied, and the LanguageText variable and action list are updated.
 */
using UnityEngine;
using AC;
using System.Collections.Generic;

public class LanguageSelection : HorizontalSelection, OptionsSetting
{
	public CallAL SetLanguageText;
	Variables languageVariables;

	protected override void OnEnable()
	{
		base.OnEnable();
		next = PlayerMenus.GetElementWithName("Options", "LanguageRight") as MenuButton;
		previous = PlayerMenus.GetElementWithName("Options", "LanguageLeft") as MenuButton;
	}

	protected override void Start()
	{
		base.Start();
		// Start also runs outside Play mode, so scene and speech-manager lookups are skipped
		// there.
		if (!Application.isPlaying)
		{
			return;
		}
		languageVariables = GetComponent<Variables>();
		selectionCount = LanguageCountWithoutIgnoredLanguages(AdvGame.GetReferences().speechManager.languages);
		// The saved language index is turned back into a selection index, so a stored language 7
		// opens the picker on entry 6.
		SetSelection(ConvertFromLanguageIndexToSelectionIndex(Options.optionsData.language));
	}

	protected override void SetSelection()
	{
		Options.SetLanguage(ConvertFromSelectionIndexToLanguageIndex(selectionIndex));
		// The variable is read from the Variables component cached in Start, so SetSelection must
		// not run before Start.
		languageVariables.GetVariable("LanguageText").TextValue = Options.GetLanguageName();
		SetLanguageText.Call("Setting language text");
		
		// Language has changed incase of special Chinese ingame text update flag(check font asset update to mantain new chineses characters).
		if (Options.GetLanguageName() == "Chinese")
			RewiredInputListener.WaitingForOptionsClose = true;
			
	}

	public void ResetToDefault()
	{
		SetSelection(0);
	}

	/// <summary>
	/// This returns the full count of the list it is given, so selectionCount equals the number of
	/// speech-manager languages.
	/// </summary>
	public int LanguageCountWithoutIgnoredLanguages(List<string> currentLanguages)
    {
		return currentLanguages.Count; 
	}

	/// <summary>
	/// Entries 6 and 7 are swapped and every other index passes through unchanged, so selection 6
	/// applies language 7. This must stay the exact inverse of
	/// ConvertFromLanguageIndexToSelectionIndex.
	/// </summary>
	private int ConvertFromSelectionIndexToLanguageIndex(int selIndex)
	{
		switch(selIndex)
		{
			case 6: 
			return 7;
			case 7:
			return 6;
		}
		return selIndex;
	}

	private int ConvertFromLanguageIndexToSelectionIndex(int lanIndex)
	{
		switch(lanIndex)
		{
			case 7:
			return 6;
			case 6:
			return 7;
		}
		return lanIndex;
	}
}
