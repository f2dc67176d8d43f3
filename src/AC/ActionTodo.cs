using UnityEngine;
using System;

namespace AC
{
	[System.Serializable]
	public class ActionTodo : Action
	{
		/// <summary>
		/// Free text appended to the log message. An empty note still logs the prefix.
		/// </summary>
		public string TodoNote = "";

		public ActionTodo()
        {
			this.isDisplayed = true;
		}


		public override ActionCategory category { get { return ActionCategory.Custom; }}
		public override string title { get { return "Todo"; }}
		public override string description { get { return "Marks that more work is needed."; }}
										

		public override float Run ()
		{
			Debug.Log("TODO: " + TodoNote);
			return base.Run();
		}


	}
}
