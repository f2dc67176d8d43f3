/*
 * Branches on whether a phone number, task or note is present in the Notebook. Flow takes output 0
 * when the entry is present, and output 1 when it is missing or no Notebook instance exists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{
	/** Branches Actions depending on whether a note, phone number or task is in the Notebook */
	[System.Serializable]
	public class ActionIsNoteAvailable : ActionCheckMultiple
	{
		public bool bIsNumber;
		public bool bIsTask;
		public string Number;
		public string Note;
		public string Task;
		
		public ActionIsNoteAvailable ()
		{
			this.isDisplayed = true;
			numSockets = 2;
		}

        public override ActionCategory category { get { return ActionCategory.Dialogue; } }
        public override string title { get { return "Notebook/Is Note In Notebook"; } }
        public override string description { get { return "Checks if a note is available."; } }


        public override ActionEnd End (List<Action> actions)
		{
			Notebook notebook = Notebook.GetInstance ();
			int _result = 1;
			if (notebook != null)
			{
				// bIsNumber takes priority over bIsTask, and when both are false the Note string
				// is checked. Each string is converted to its note value by EnumNote before the
				// lookup.
				if (bIsNumber)
				{
					_result = notebook.IsNoteAvailable (EnumNote.NumberFromString (Number)) ? 0 : 1;
				}
				else if (bIsTask)
				{
					_result = notebook.IsNoteAvailable (EnumNote.TaskFromString (Task)) ? 0 : 1;
				}
				else
				{
					_result = notebook.IsNoteAvailable (EnumNote.NoteFromString (Note)) ? 0 : 1;
				}
			}
			
			return ProcessResult (_result, actions);
		}
		
	}
	
}
