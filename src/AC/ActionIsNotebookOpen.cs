/*
 * Branches on whether a Notebook dialogue is running, optionally with a specific character.
 * AssignValues resolves that character from a parameter or constant ID.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{
	/** Branches Actions depending on whether the player is in a Notebook dialogue */
	[System.Serializable]
	public class ActionIsNotebookOpen : ActionCheckMultiple
	{
		public bool CheckSpecificCharacter = false;
		public Char checkChar;

		public int constantID = 0;
		public int parameterID = -1;

		public ActionIsNotebookOpen ()
		{
			this.isDisplayed = true;
			numSockets = 2;
		}

        public override ActionCategory category { get { return ActionCategory.Dialogue; } }
        public override string title { get { return "Notebook/Is In Dialogue"; } }
        public override string description { get { return "Checks if player is in a dialogue with another character."; } }

        public override void AssignValues (List<ActionParameter> parameters)
		{
			checkChar = AssignComponent <Char> (parameters, parameterID, constantID, checkChar);

			base.AssignValues (parameters);
		}


        public override ActionEnd End (List<Action> actions)
		{
			// Output 0 needs an open dialogue and either no checkChar or a match with the
			// notebook's current dialogue character. The instance is fetched only after both
			// earlier tests pass, and every other case gives output 1.
			return ProcessResult (Notebook.IsInDialog && (checkChar == null || checkChar == Notebook.GetInstance ().GetDialogChar ()) ? 0 : 1, actions);
		}

	}

}
