using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace AC
{

	/** Branches Actions into a separate output for each Notebook note */
	[System.Serializable]
	public class ActionNotebookSwitch : ActionCheckMultiple
	{
		public string Note;
		public int parameterID;
		
		public bool bPhoneNumber;
		public bool bTask;

		public List<string> notes = new List<string>();

		public ActionNotebookSwitch ()
		{
			this.isDisplayed = true;
			numSockets = 1;
			AddNoteOutput(Utility.GetEnumNames<eClue>().First());
		}

        public override ActionCategory category { get { return ActionCategory.Dialogue; } }
        public override string title { get { return "Notebook/Branch All"; } }
        public override string description { get { return "Branches all notes into separate outputs."; } }


        private int NumberOfNotes
		{
			get
			{
				if (bPhoneNumber)
					return 6;

				if (bTask)
					return 67;

				return 38;
			}
		}

		public override ActionEnd End (List<Action> actions)
		{
			if (!string.IsNullOrEmpty(Note) && notes.Contains(Note))
			{
				// if we're using a named method then use the output defined for the note
				return endings[notes.IndexOf(Note)];
			}
			else
			{
				// otherwise we use the output defined in the inspector
				return ProcessResult(notes.Count, actions);
			}
		}

		public override void AssignValues(List<ActionParameter> parameters)
		{
			// this comes first, parameters are processed before the input value
			if (parameters != null && parameters.Count > 0)
			{
				Note = parameters[0].stringValue;
			}

			base.AssignValues(parameters);
		}

		private void AddNoteOutput(string noteName)
		{
			ActionEnd ending = new ActionEnd();
			var index = Mathf.Max(0, notes.Count);
			endings.Insert(index, ending);
			notes.Insert(index, noteName);
		}

		private void RemoveNoteOutput(int index)
		{
			notes.RemoveAt(index);
			endings.RemoveAt(index);
		}
	}
	
}
