/*
 * A custom check step with three outcome sockets: End chooses which socket's link runs next by
 * passing an outcome index to ProcessResult, whose returned ActionEnd becomes the step's result.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{
	[System.Serializable]
	public class ActionCheckMultipleTemplate : ActionCheckMultiple
	{

		public ActionCheckMultipleTemplate ()
		{
			isDisplayed = true;
			numSockets = 3;
		}
		
		
		public override ActionCategory category { get { return ActionCategory.Custom; }}
		public override string title { get { return "Check multiple template"; }}
		public override string description { get { return "This is a blank 'Check multiple' Action template."; }}
		
		public override ActionEnd End (List<Action> actions)
		{
			// Fixed at 0, so every run takes the first socket.
			int outcome = 0;

			return ProcessResult (outcome, actions);

			// If you wish to control which action is run next, use the ProcessResult function as shown above.
			// Set the 'outcome' integer to be the index of the socket returned (between 0 and 'numSockets')

		}
		
	}

}
