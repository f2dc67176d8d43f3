/*
 * Branches on whether the selected puzzle flag is solved: output 0 when PuzzleFlags reports it
 * solved, output 1 otherwise. Run finishes at once, and End makes the choice.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{
	/** Branches Actions depending on whether a puzzle has been solved */
	[System.Serializable]
	public class ActionIsPuzzleFlagSet : ActionCheckMultiple
	{
		public ePuzzleFlag PuzzleFlag;
		
		public ActionIsPuzzleFlagSet ()
		{
			this.isDisplayed = true;
			numSockets = 2;
		}

        public override ActionCategory category { get { return ActionCategory.Variable; } }
        public override string title { get { return "Puzzles/Has Solved?"; } }
        public override string description { get { return "Checks if a puzzle has been solved."; } }


        public override float Run ()
		{
			return 0f;
		}
		
		
		public override ActionEnd End (List<Action> actions)
		{
            // The enum value is cast to int to serve as the flag index.
            bool bIsSolved = PuzzleFlags.IsSolved((int)PuzzleFlag);
			return ProcessResult (bIsSolved ? 0 : 1, actions);
		}
		
	}
	
}
