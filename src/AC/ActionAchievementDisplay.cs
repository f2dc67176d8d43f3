/*
 * Opens the platform's achievement screen through PlatformManager. Run returns zero, so the action
 * list moves on at once and does not wait for the screen to close.
 */
using UnityEngine;
using AC;
using DrariRel;

namespace AC
{
	[System.Serializable]
	public class ActionAchievementDisplay : Action
	{
        public ActionAchievementDisplay()
		{
            this.isDisplayed = true;
            numSockets = 0;
        }

        public override ActionCategory category { get { return ActionCategory.Custom; }}
        public override string title { get { return "Achievement Display All"; }}
        public override string description { get { return "Displays a platform specific achievement menu"; }}

        public override float Run()
        {
            PlatformManager.ShowAchievementsUI();
            return 0f;
        }
    }

}
