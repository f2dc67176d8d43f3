/*
 * Opens the SaveLoad menu only after the save files have been gathered, with a wait menu shown
 * meanwhile. It does nothing unless the SaveLoad menu contains a SavesList element. Otherwise it
 * puts the game into cutscene state, marks the Pause menu as busy, closes it outside menu scenes,
 * and awaits gathering. It then swaps the wait menu for SaveLoad and clears the busy flag after
 * SaveLoad's fade time.
 */
using System.Threading.Tasks;
using UnityEngine;

public class SaveLoadPreparation : MonoBehaviour
{
	public CallAL ShowSavesLoadWait;

	/// <summary>
	/// This is async void, so callers cannot await it, and an exception after the first await is
	/// not returned to the caller.
	/// </summary>
	public async void LoadSaves()
	{
		AC.Menu saveLoad = AC.PlayerMenus.GetMenuWithName("SaveLoad");

		if (saveLoad.GetElementWithName("SavesList") as AC.MenuSavesList == null)
		{
			return;
		}

		AC.KickStarter.stateHandler.gameState = AC.GameState.Cutscene;

		AC.Menu pause = AC.PlayerMenus.GetMenuWithName("Pause");

		pause.isRunningLongOperation = true;

        if (!AC.KickStarter.sceneSettings.IsMenuScene())
        {
			pause.TurnOff(true);
		}

		ShowSavesLoadWait.Call("Showing wait menu");
		await AC.KickStarter.saveSystem.GatherSaveFiles();
		AC.PlayerMenus.GetMenuWithName("SavesLoadWait").TurnOff(true);

		saveLoad.TurnOn(true);

		// fadeSpeed is treated as seconds and converted to milliseconds, so 0.5 gives a 500 ms
		// wait before the busy flag clears.
		await Task.Delay((int)(saveLoad.fadeSpeed * 1000f));

		pause.isRunningLongOperation = false;
	}
}
