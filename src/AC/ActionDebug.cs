/*
 * Writes DebugString to the Unity console. AssignValues can replace the text from a list
 * parameter. When AssignParentList has set a parent, the message is prefixed with that object's
 * name and passed as the log context object.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{
	[System.Serializable]
	public class ActionDebug : Action
	{
		public string DebugString;
		public int DebugStringID = -1;

		private Object parentAL;

		public ActionDebug ()
		{
			isDisplayed = true;
		}

		override public ActionCategory category { get { return ActionCategory.Custom; }}
		override public string title { get { return "Debug Log"; }}
		override public string description { get { return "Writes a debug message to the console"; }}

		override public void AssignValues (List<ActionParameter> parameters)
		{
			DebugString = AssignString (parameters, DebugStringID, DebugString);
			base.AssignValues (parameters);
		}
		
			
		override public float Run ()
		{
			if (parentAL != null)
			{
				Debug.Log (parentAL.name + ": " + DebugString, parentAL);
			}
			else
			{
				Debug.Log (DebugString);
			}
				
			return 0f;
		}


		/// <summary>
		/// A null list leaves any earlier parentAL in place.
		/// </summary>
		public override void AssignParentList (ActionList actionList)
		{
			if (actionList != null)
			{
				parentAL = actionList.gameObject;
			}
		}
	}

}
