/*
 * Removes a notebook note, reusing the add-note action's fields and presentation data; only the
 * note step differs.
 */
using UnityEngine;

namespace AC
{

	[System.Serializable]
	public class ActionRemoveNote : ActionAddNote
	{

		public ActionRemoveNote ()
		{
			this.isDisplayed = true;
		}


		public override ActionCategory category
		{ 
			get { return ActionCategory.Dialogue; }
		}


		public override string title
		{
			get { return "Notebook/Remove Note"; }
		}
		
		
		public override string description
		{
			get { return "Removes a notebook note."; }
		}


		/// <summary>
		/// bIsNumber is checked before bIsTask, and when neither is set the Note string is read as
		/// a clue note. Each branch parses its string with EnumNote and passes presentation data
		/// for either instant or normal display.
		/// </summary>
		protected override void RunNoteAction (bool instant = false)
		{
			if (bIsNumber)
			{
				notebook.RemoveNote (EnumNote.NumberFromString (Number), PresentationData (instant));
			}
			else if (bIsTask)
			{
				notebook.RemoveNote (EnumNote.TaskFromString (Task), PresentationData (instant));
			}
			else
			{
				notebook.RemoveNote (EnumNote.NoteFromString (Note), PresentationData (instant));
			}
		}
		
	}

}
