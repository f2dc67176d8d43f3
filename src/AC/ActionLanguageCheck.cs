/*
 * Passes its condition when the active game language's name matches expectedLanguageName, ignoring
 * case. For example, "english" matches "English".
 */
using UnityEngine;

namespace AC
{
	/** Checks which language is used */
	[System.Serializable]
	public class ActionLanguageCheck : ActionCheck
	{
		public string expectedLanguageName;
		
		public ActionLanguageCheck ()
		{
			this.isDisplayed = true;
		}
		
		
		public override ActionCategory category { get { return ActionCategory.Engine; }}
		public override string title { get { return "Check language"; }}
		public override string description { get { return "Queries which game language is currently active."; }}
		

		public override bool CheckCondition ()
		{
			return (expectedLanguageName.ToUpper () == Options.GetLanguageName ().ToUpper ());
		}
		
	}
	
}
