/*
 * Branches on the platform string from ControllerMappings. Socket 0 is for "Playstation", 1 for
 * "Switch" and 2 for any other value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AC
{

	public class ActionCheckControllerType : ActionCheckMultiple
	{
        public ActionCheckControllerType ()
		{
			this.isDisplayed = true;
			numSockets = 3;
		}


		override public ActionCategory category { get { return ActionCategory.Engine; }}
		override public string title { get { return "Check Controller Type"; }}
		override public string description { get { return "Branches depending which controller type is used."; }}
		

		override public float Run ()
		{
			return 0f;
		}

        /// <summary>
        /// The string comparison is exact, so any other spelling falls through to socket 2.
        /// </summary>
        override public ActionEnd End (List<Action> actions)
        {
            switch (ControllerMappings.GetPlatform())
            {
	            case "Playstation":
                    return ProcessResult(0, actions);
	            case "Switch":
                    return ProcessResult(1, actions);
                default:
                    return ProcessResult(2, actions);
            }
        }
	}

}
