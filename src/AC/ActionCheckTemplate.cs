/*
 * A custom yes/no check step listed in the Custom category, where CheckCondition decides which
 * branch follows.
 */
using UnityEngine;

namespace AC
{
	[System.Serializable]
	public class ActionCheckTemplate : ActionCheck
	{

		public ActionCheckTemplate ()
		{
			isDisplayed = true;
		}
		
		
		public override ActionCategory category { get { return ActionCategory.Custom; }}
		public override string title { get { return "Check template"; }}
		public override string description { get { return "This is a blank 'Check' Action template."; }}
		
		public override bool CheckCondition ()
		{
			// Hard-coded, so the check fails on every run.
			return false;
		}
		
	}

}
