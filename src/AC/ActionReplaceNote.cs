/*
 * Swaps one notebook entry for another of the same kind, inheriting the presentation handling of
 * the add-note action.
 */
using UnityEngine;

namespace AC
{

	[System.Serializable]
	public class ActionReplaceNote : ActionAddNote
	{

		public string NoteOld;
		public string NoteNew;
		/// <summary>
		/// Chooses the parser for both NoteOld and NoteNew, and is also what GetNoteType reports.
		/// </summary>
		public eNoteType NoteType = eNoteType.Clue;

		public ActionReplaceNote ()
		{
			this.isDisplayed = true;
		}


		public override ActionCategory category
		{ 
			get { return ActionCategory.Dialogue; }
		}


		public override string title
		{
			get { return "Notebook/Replace Note"; }
		}
		
		
		public override string description
		{
			get { return "Replaces a note with another."; }
		}


		public override eNoteType GetNoteType ()
		{
			return NoteType;
		}


		/// <summary>
		/// Both strings go through the same EnumNote parser, so the old and new entries must be of
		/// one kind. A NoteType outside the three cases changes nothing.
		/// </summary>
		protected override void RunNoteAction (bool instant = false)
		{
			switch (NoteType)
			{
				case eNoteType.Clue:
					notebook.ReplaceNote (EnumNote.NoteFromString (NoteOld), EnumNote.NoteFromString (NoteNew), PresentationData (instant));
					break;

				case eNoteType.Contact:
					notebook.ReplaceNote (EnumNote.NumberFromString (NoteOld), EnumNote.NumberFromString (NoteNew), PresentationData (instant));
					break;

				case eNoteType.Task:
					notebook.ReplaceNote (EnumNote.TaskFromString (NoteOld), EnumNote.TaskFromString (NoteNew), PresentationData (instant));
					break;
			}
		}
		
	}

}
