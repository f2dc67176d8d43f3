/*
 * Shows the main menu's Continue button only when a resumable save exists. On enable, and after a
 * save is deleted in a menu scene, a coroutine waits for save files to load before deciding. For
 * controller input it then re-finds the first selected element.
 */
using System.Collections;
using UnityEngine;

public class SetMainMenuSettings : MonoBehaviour
{
	public void OnEnable()
	{
		AC.KickStarter.eventManager.OnDeleteSave += SaveDeleted;
		StartCoroutine(ShowContinueButton());
	}

	public void OnDisable()
	{
		if (AC.KickStarter.eventManager)
		{
			AC.KickStarter.eventManager.OnDeleteSave -= SaveDeleted;
		}
	}

	public IEnumerator ShowContinueButton()
	{
		while (!AC.SaveSystem.HasLoadedSaveFiles) yield return null;

		// The button is visible only for non-demo builds whose last save ID is non-negative and
		// still exists. A lastSaveID of -1 hides it.
		AC.PlayerMenus.GetElementWithName("MainMenu", "ContinueButton").IsVisible = !Utility.IsDemo()
			&& AC.Options.optionsData.lastSaveID >= 0
			&& AC.SaveSystem.DoesSaveExist(AC.Options.optionsData.lastSaveID);

		// Recache the selected button to account for the updated container layout size
		if (AC.KickStarter.settingsManager.inputMethod == AC.InputMethod.KeyboardOrController)
			AC.KickStarter.playerMenus.FindFirstSelectedElement();
	}

	void SaveDeleted()
	{
		if (AC.KickStarter.sceneSettings.IsMenuScene())
		{
			// Deleting in-game save? Doesn't actually matter
			StartCoroutine(ShowContinueButton());
		}
	}
}
