/*
 * Applies an inventory lock through ToggleInv, which the description says lasts until control
 * returns to the player. Run finishes immediately without waiting.
 */
using UnityEngine;

namespace AC
{
	/** Locks the inventory until a cutscene-only method is called */
	[System.Serializable]
	public class ActionInvLock : Action
	{

		public ActionInvLock ()
		{
			this.isDisplayed = true;
		}
		
		
		public override ActionCategory category { get { return ActionCategory.Inventory; }}
		public override string title { get { return "Cutscene lock"; }}
		public override string description { get { return "Locks the inventory until the control is resumed to the player next time."; }}
		
		
		public override float Run ()
		{
			ToggleInv.LockInvUntilControlResumed ();
			return 0f;
		}
		
	}
	
}
