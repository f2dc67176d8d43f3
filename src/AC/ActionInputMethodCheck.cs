/*
 * Branches on the input method chosen in the settings manager, using three output sockets.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{

	/** Checks which input method is used */
	public class ActionInputMethodCheck : ActionCheckMultiple
	{
		
		public ActionInputMethodCheck ()
		{
			this.isDisplayed = true;
			numSockets = 3;
		}
		
		
		public override ActionCategory category { get { return ActionCategory.Input; }}
		public override string title { get { return "Input Method"; }}
		public override string description { get { return "Queries which input method is currently active."; }}
		
		
		public override float Run ()
		{
			return 0f;
		}


		public override ActionEnd End (List<Action> actions)
		{
			return ProcessResult (GetInputNumber (), actions);
		}
		
		
		/// <summary>
		/// Maps the setting to a socket: KeyboardOrController gives 1, TouchScreen gives 2, and any
		/// other method keeps the default 0.
		/// </summary>
		private int GetInputNumber ()
		{
			int i = 0;
			
			switch (KickStarter.settingsManager.inputMethod)
			{
				case InputMethod.KeyboardOrController:
					i = 1;
					break;

				case InputMethod.TouchScreen:
					i = 2;
					break;
			}
			
			return i;
		}
		
	}
	
}
