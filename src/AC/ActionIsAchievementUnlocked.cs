/*
 * Branches on whether PersistentDataHandler records the achievement with the stored ID as
 * achieved. Flow takes output 0 when it is achieved and output 1 otherwise. Run does nothing; the
 * check happens in End.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{
	/** Branches Actions depending on whether an achievement is unlocked */
	[System.Serializable]
	public class ActionIsAchievementUnlocked : ActionCheckMultiple
	{
		public int achievement;
		
		public ActionIsAchievementUnlocked ()
		{
			this.isDisplayed = true;
			numSockets = 2;
		}
		
		
		public override ActionCategory category { get { return ActionCategory.Custom; }}
		public override string title { get { return "Achievement Check"; }}
		public override string description { get { return "Checks if an achievement is unlocked"; }}
		
		public override float Run ()
		{
			return 0f;
		}
		
		
		public override ActionEnd End (List<Action> actions)
		{
			return ProcessResult (PersistentDataHandler.IsAchievementAchieved(achievement) ? 0 : 1, actions);
		}
	}
}
