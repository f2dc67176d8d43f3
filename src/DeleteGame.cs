/*
 * Deletes the save slot chosen in the menu and keeps the IsDeletingSave menu variable true while
 * the delete is under way. The flag is set before the delete starts and cleared when the event
 * manager raises OnDeleteSave.
 */
using AC;
using UnityEngine;

public class DeleteGame : MonoBehaviour
{
	public Variables Variables;
	#region Private methods

	private int SelectedSaveSlot
	{
		get
		{
			return Variables.GetVariable("SelectedSaveSlot").IntegerValue;
		}
	}

	private bool IsDeletingSave
	{
		set
		{
			Variables.GetVariable("IsDeletingSave").BooleanValue = value;
		}
	}
	#endregion
	#region Public methods

	public void OnEnable()
	{
		KickStarter.eventManager.OnDeleteSave += OnSaveDeleted;
	}

	public void OnDisable()
	{
		// The event manager can already be destroyed when the object is disabled during shutdown
		// or a scene change, so the unsubscribe is skipped in that case.
		if (KickStarter.eventManager)
		{
			KickStarter.eventManager.OnDeleteSave -= OnSaveDeleted;
		}
	}

	public void DeleteSave()
	{
		// The flag is raised before the delete call, so it is already true if OnDeleteSave fires
		// while DeleteSave is still running.
		IsDeletingSave = true;
		KickStarter.saveSystem.DeleteSave(SelectedSaveSlot);
	}

	private void OnSaveDeleted()
	{
		IsDeletingSave = false;
	}
	#endregion
}
