/*
 * Switches the cursor overrides in the player menus on or off. The value is taken from a bool that
 * parameters can replace, and the action returns 0 so it completes in a single call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace AC
{
	[System.Serializable]
	public class ActionToggleCursorOverride : Action
	{
		public BoolParameter overridesActive = new BoolParameter ();


		public override ActionCategory category { get { return ActionCategory.Menu; }}
		public override string title { get { return "Toggle cursor overrides"; }}
		public override string description { get { return "Toggles if cursor overrides should be active"; }}


		public override void AssignValues (List<ActionParameter> parameters)
		{
			// Lets an action parameter supply the value before Run reads it.
			overridesActive.AssignValue (parameters);
			base.AssignValues (parameters);
		}


		public override float Run ()
		{
			KickStarter.playerMenus.CursorOverridesEnabled = overridesActive.Value;
			return 0f;
		}


	}
}
