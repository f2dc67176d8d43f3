/*
 * Forwards an achievement identifier and a reset flag to
 * PersistentDataHandler.OnAchievementChange, completing in a single call. Both values come only
 * from the serialized fields, not from parameters.
 */
using UnityEngine;
using System;

namespace AC
{
	/// <summary>
	/// Used for unlocking achievements.
	/// </summary>
	[System.Serializable]
	public class ActionUnlockAchievement : Action
	{
		public string Identifier = "";
		public bool bResetUnlock;

		public ActionUnlockAchievement()
		{
			this.isDisplayed = true;
		}


		public override ActionCategory category { get { return ActionCategory.Custom; }}
		public override string title { get { return "Achievement Unlock"; }}
		public override string description { get { return "Unlocks a specific achievement"; }}
									

		public override float Run ()
		{
			// The flag is passed through unchanged, so the same action both unlocks and, with
			// bResetUnlock set, resets.
			PersistentDataHandler.OnAchievementChange(Identifier, bResetUnlock);
			return 0f;
		}


	}
}
