/*
 * Branches on whether the Notebook shows a note as greyed out for a chosen character. That case
 * takes output 0, and every other case takes output 1.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{
	/** Branches Actions depending on whether a note has already been spoken about with a character */
	[System.Serializable]
	public class ActionNoteHasSpoken : ActionCheckMultiple
	{
		public string Note;
		public Char ChosenCharacter;
		public ActionNoteHasSpoken()
		{
			this.isDisplayed = true;
			numSockets = 2;
		}

        public override ActionCategory category { get { return ActionCategory.Dialogue; } }
        public override string title { get { return "Notebook/Has Spoken About Note"; } }
        public override string description { get { return "Checks if a certain note has already been spoken about with a certain character"; } }


        public override ActionEnd End(List<Action> actions)
		{
			int _result = 1;
			// Uses Unity's object-to-bool conversion, so a missing or destroyed character logs an
			// error and takes output 1.
			if (ChosenCharacter == false)
			{
				Debug.LogError("Chosen character is null.");
			}
			else
			{
				// The character is identified to the notebook by its ConstantID component's
				// number. The note string is converted to a note value by EnumNote.
				_result = Notebook.GetInstance().CheckIfGreyedOut(EnumNote.NoteFromString(Note), ChosenCharacter.GetComponent<ConstantID>().constantID) ? 0 : 1;	
			}

			return ProcessResult(_result, actions);
		}
	}
}
