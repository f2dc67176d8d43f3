/*
 * Opens the Notebook on a chosen page, or on the last one, and can wait until the "Notebook" menu
 * is on. The open happens once per run, guarded by hasStarted, which Reset clears.
 */
using UnityEngine;

namespace AC
{
	/** Opens the Notebook */
	[System.Serializable]
	public class ActionOpenNotebook : Action
	{
		public ConstantObject<Char> DialogChar = new ConstantObject<Char>();
		
		public bool m_bShowContacts;
		public bool m_bShowNotes;
		public bool m_bShowTasks;
		public bool m_bOpenLast;

		private bool hasStarted = false;

		
		public ActionOpenNotebook ()
		{
			this.isDisplayed = true;
		}
		
		
		public override ActionCategory category { get { return ActionCategory.Dialogue; }}
		public override string title { get { return "Notebook/Open Notebook"; }}
		public override string description { get { return "Opens the notebook so Kathy can ask a character about different notes."; }}
		

		public override float Run ()
		{
			Menu notebookMenu = PlayerMenus.GetMenuWithName ("Notebook");
			if (!hasStarted)
			{
				Notebook notebook = Notebook.GetInstance ();
				if (notebook != null)
				{
					// skipAnim is true when the menu is already on and Notebook.OnlyShowActivePage
					// is false. In that case the page types open with their animation flag off.
					bool skipAnim = (notebookMenu.IsOn () && !Notebook.OnlyShowActivePage);
					// Flags are checked in order: m_bOpenLast beats contacts, contacts beat notes,
					// and notes beat tasks.
					if (m_bOpenLast)
					{
						notebook.ShowLast ();
					}
					else if (m_bShowContacts)
					{
						notebook.Show (eNoteType.Contact, null, !skipAnim);
                    }
					else if (m_bShowNotes)
					{
						notebook.Show (eNoteType.Clue, null, !skipAnim);
                    }
					else if (m_bShowTasks)
					{
						notebook.Show (eNoteType.Task, null, !skipAnim);
                    }
					else
					{
						// With no flag set, the clue page opens for DialogChar, resolved here
						// without parameters, and the animation flag is always false.
						notebook.Show (eNoteType.Clue, DialogChar.LoadRuntime(null, false), false);
                    }
				}
				hasStarted = true;
			}

			// Run returns -1 while waiting is enabled and the menu is not yet on.
			isRunning = willWait.Value && !notebookMenu.IsOn ();
			
			if (isRunning)
			{
				return (-1f);
			}
			
			return 0f;
		}
		
		
		public override void Reset (ActionList actionList)
		{
			hasStarted = false;
			base.Reset (actionList);
		}
	}
	
}
