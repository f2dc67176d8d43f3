/*
 * Branches by the in-game day held in the global integer variable with ID 0, over six output
 * sockets.
 */
using UnityEngine;
using AC;

namespace AC
{

	[System.Serializable]
	public class ActionDaySwitch : ActionCheckMultiple
	{
        public ActionDaySwitch()
		{
            isDisplayed = true;
            numSockets = 6;
        }

        public override ActionCategory category { get { return ActionCategory.Scene; } }
        public override string title { get { return "Day Check"; } }
        public override string description { get { return "Branches in-game days into separate outputs."; } }

        public override float Run()
        {
            return 0f;
        }

        public override ActionEnd End(System.Collections.Generic.List<Action> actions)
        {
            // The day is one-based: day 1 maps to socket 0 and day 6 to socket 5. A value outside
            // 1 to 6 gives an index outside the sockets.
            return ProcessResult(GlobalVariables.GetIntegerValue(0, true) - 1, actions);
        }
    }

}
