/*
 * Loads a chosen or most recent save. When a load fails, the error message is written to the
 * SaveError variable and the OnLoadFailed action list is run.
 */
using AC;
using UnityEngine;

public class LoadGame : MonoBehaviour
{
	public Variables Variables;
	public CallAL OnLoadFailed;

	#region Public methods

	public void OnEnable()
	{
		// The handler is only subscribed when an action list is assigned, because OnFail calls it
		// without a null check.
		if (OnLoadFailed != null)
		{
			KickStarter.eventManager.OnFailLoading += OnFail;
		}
	}

	public void OnDisable()
	{
		// Removing a handler that was never added does nothing, so this unsubscribe is left
		// unconditional. The check only guards against a destroyed event manager.
		if (KickStarter.eventManager)
		{
			KickStarter.eventManager.OnFailLoading -= OnFail;
		}
	}

	public void Load(int slotID)
	{
		SaveSystem.LoadGame(slotID);
	}

	public void LoadLatest()
	{
		SaveSystem.ContinueGame();
	}
	#endregion
	#region Private methods

	private void OnFail(int saveid, string message)
	{
		Variables.GetVariable("SaveError").TextValue = message;
		OnLoadFailed.Call("Load failed");
	}
	#endregion
}
