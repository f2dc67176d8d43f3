/*
 * Saves the game to the chosen slot, or to a new slot when none is chosen, with a screenshot taken
 * from the ShowSaveGame component. A wait action list runs first, and success and failure are
 * reported through separate action lists using event manager callbacks that are subscribed while
 * the object is enabled.
 */
using AC;
using UnityEngine;

public class SaveGame : MonoBehaviour
{
	public Variables Variables;
	public CallAL OnSaveSuccessful;
	public CallAL OnSaveFailed;
	public CallAL ShowSaveWait;
	public SingleTranslationText UnnamedSaveName;
	ShowSaveGame showSaveGame;

	#region Public methods

	public void OnEnable()
	{
		KickStarter.eventManager.OnFinishSaving += OnFinishSaving;
		KickStarter.eventManager.OnFailSaving += OnFail;
	}

	public void OnDisable()
	{
		if (KickStarter.eventManager)
		{
			KickStarter.eventManager.OnFinishSaving -= OnFinishSaving;
			KickStarter.eventManager.OnFailSaving -= OnFail;
		}
	}


	/// <summary>
	/// GetGeneratedScreenshot is read from this component in both save paths, so Save must not be
	/// called before Start.
	/// </summary>
	private void Start()
	{
		showSaveGame = GetComponent<ShowSaveGame>();
	}

	public void Save()
	{
		ShowSaveWait.Call("Saving game");

		// A SelectedSaveSlot of -1 means no existing slot is chosen, so a new save is made.
		if (Variables.GetVariable("SelectedSaveSlot").IntegerValue != -1)
		{
			SaveOver();
		}
		else
		{
			SaveNew();
		}
	}

	private void SaveNew()
	{
		var saveName = Variables.GetVariable("SaveName").TextValue;
		// An empty or null name is replaced with the translated text for an unnamed save. SaveOver
		// has no such fallback.
		if (string.IsNullOrEmpty(saveName))
		{
			saveName = UnnamedSaveName.GetTranslatedText();
		}
		SaveSystem.SaveNewGame(true, saveName, showSaveGame.GetGeneratedScreenshot());
	}

	private void SaveOver()
	{
		var saveName = Variables.GetVariable("SaveName").TextValue;
		SaveSystem.SaveGame(Variables.GetVariable("SelectedSaveSlot").IntegerValue, -1,
			false, true, saveName, showSaveGame.GetGeneratedScreenshot());
	}

	private void OnFinishSaving(SaveFile saveFile)
	{
		OnSaveSuccessful.Call("Save successful");
	}

	private void OnFail(int saveid, string message)
	{
		// The failure message goes into SaveError before the action list runs, so the list can
		// show it.
		Variables.GetVariable("SaveError").TextValue = message;
		OnSaveFailed.Call("Save failed");
	}
	#endregion
}
