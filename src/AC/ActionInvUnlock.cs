using UnityEngine;

namespace AC
{
	/** Resumes control to the player, after a cutscene-lock has been applied to the inventory */
	[System.Serializable]
	public class ActionInvUnlock : Action
	{

		public ActionInvUnlock ()
		{
			this.isDisplayed = true;
		}
		
		
		public override ActionCategory category { get { return ActionCategory.Inventory; }}
		public override string title { get { return "Cutscene release"; }}
		public override string description { get { return "Resets a cutscene lock that was previously set."; }}
		
		
		public override float Run ()
		{
			ToggleInv.ResetInvLock ();
			return 0f;
		}
		
	}
	
}
