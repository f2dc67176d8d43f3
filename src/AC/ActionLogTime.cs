/*
 * Logs TimeLogTitle followed by Time.unscaledTime, which ignores Time.timeScale, and completes at
 * once, e.g. "Start: 12.5".
 */
using UnityEngine;

namespace AC
{
	/** Writes current unscaled time to console */
	[System.Serializable]
	public class ActionLogTime : Action
	{
		public string TimeLogTitle;
		
		
		public ActionLogTime ()
		{
			this.isDisplayed = true;
		}
		
		
		public override ActionCategory category { get { return ActionCategory.Custom; }}
		public override string title { get { return "Log Time"; }}
		public override string description { get { return "Writes current unscaled time to console"; }}
		

		public override float Run ()
		{
			Debug.Log(string.Format("{0}: {1}", TimeLogTitle, Time.unscaledTime));
			return 0;
		}
		
	}
	
}
