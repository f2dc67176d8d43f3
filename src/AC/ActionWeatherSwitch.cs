/*
 * Chooses an output branch from the integer value of global variable 1. Run does no work and
 * returns 0, and End passes that value to ProcessResult, which chooses among the sockets set up in
 * the constructor.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace AC
{
	/// <summary>
	/// Branches the Action List into separate outputs depending on the current weather type.
	/// </summary>
	[System.Serializable]
	public class ActionWeatherSwitch : ActionCheckMultiple
	{
		public ActionWeatherSwitch ()
		{
			this.isDisplayed = true;
			// Three outputs, so the branch index is expected to be 0, 1 or 2.
			numSockets = 3;
		}


		public override ActionCategory category { get { return ActionCategory.Scene; }}
		public override string title { get { return "Weather Check"; }}
		public override string description { get { return "Branches the weather types into separate outputs."; }}
		
		public override float Run ()
		{
			return 0f;
		}

		
		public override ActionEnd End (List<Action> actions)
		{
			// Read afresh each time End is called, so the branch follows the variable's value at
			// that moment.
			int weatherType = GlobalVariables.GetIntegerValue (1, true);

			return ProcessResult (weatherType, actions);
		}

	}
}
