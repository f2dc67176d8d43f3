/*
 * Marks the puzzle given by an ePuzzleFlag value as solved and finishes immediately.
 */
using UnityEngine;

namespace AC
{

	[System.Serializable]
	public class ActionSetPuzzleFlag : Action
	{

		public ePuzzleFlag PuzzleFlag;

		public ActionSetPuzzleFlag ()
		{
			this.isDisplayed = true;
		}


		public override ActionCategory category
		{ 
			get { return ActionCategory.Variable; }
		}


		public override string title
		{
			get { return "Puzzles/Set Solved"; }
		}
		
		
		public override string description
		{
			get { return "Marks a puzzle as solved."; }
		}


		override public float Run ()
		{
			// The flag is passed to PuzzleFlags by its integer value.
			PuzzleFlags.SetSolved ((int)PuzzleFlag);

			return (0f);
		}


	}

}
