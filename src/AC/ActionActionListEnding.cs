/*
 * A closing step for a sequence: running it only records that it was reached and finishes at once,
 * and it reports no outputs, so no step follows it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AC {
	public class ActionActionListEnding : Action {
        public string outputName;

        public bool hasRun { get; set; }

		public override ActionCategory category
		{
			get { return ActionCategory.ActionList; }
		}

		public override string title
		{
			get { return "Action List end"; }
		}

		public override string description
		{
			get { return "An output ending for Action List"; }
		}

        public ActionActionListEnding() {
            // No sockets and a Stop result leave no path onward from this step.
            numSockets = 0;
            outputName = "Ending";
			endAction = ResultAction.Stop;
		}

		public override float Run() {
            hasRun = true;
            return 0f;
		}

		override public IEnumerable<ActionEnd> GetAllOutputs(List<Action> actions) {
			return new List<ActionEnd>();
		}
	}
}
