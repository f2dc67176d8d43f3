/*
 * Closes the Notebook, optionally running its action list, and can wait until the "Notebook" menu
 * is fully off. hasStarted makes the hide happen only once per run, and Reset clears it for the
 * next run.
 */
using UnityEngine;

namespace AC
{
	/** Closes the Notebook */
	[System.Serializable]
	public class ActionNotebookHide : Action
	{
		public bool runActionList;
		
		private bool hasStarted = false;
		
		
		public ActionNotebookHide ()
		{
			this.isDisplayed = true;
		}
		
		
		public override ActionCategory category { get { return ActionCategory.Dialogue; }}
		public override string title { get { return "Notebook/Close Notebook"; }}
		public override string description { get { return "Closes the notebook."; }}
		

		public override float Run ()
		{
			if (!hasStarted)
			{
				Notebook notebook = Notebook.GetInstance ();
				if (notebook != null)
				{
					notebook.Hide (runActionList);
				}
				hasStarted = true;
			}
			
			// Without willWait this is false at once; otherwise Run returns -1 on each call until
			// the menu reports off.
			isRunning = willWait.Value && !PlayerMenus.GetMenuWithName ("Notebook").IsOff ();
			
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
