using UnityEngine;
using System.Collections.Generic;

namespace AC
{

	/**
	 * This script acts as a base-class for other WaitableScripts to run by the ActionRunWaitableScript Action.
	 */
	public abstract class WaitableScript : MonoBehaviour
	{

		/** A flag that determines if Run should be completed on each run of the Action (True), or the first time and skip thereafter (False) */
		[HideInInspector] public bool RunRepeatedly;

		/** The code to run when the action is first called */
		public abstract void Run ();

		/** The code to run if the action is skipped */
		public abstract void Skip ();

		/** Returns true if the custom code has finished running */
		public abstract bool IsFinished ();

		/** Called before the script is first run by the action */
		public virtual void Reset () {}

	}


	/**
	 * An Action for running 'WaitableScript' scripts.
	 * This can be used to have script run code including wait for them to complete.
	 */
	[System.Serializable]
	public class ActionRunWaitableScript : Action
	{

		/** A reference to the WaitableScript to run */
		public WaitableScript WaitableScript;

		/** The constant ID of the WaitableScript to run */
		public int ScriptID;

		public string ScriptName = "";

		public bool HasRun = false;

		public ActionRunWaitableScript ()
		{
			this.isDisplayed = true;
		}


		public override ActionCategory category
		{ 
			get { return ActionCategory.Custom; }
		}


		public override string title
		{
			get { return "Run Waitable Script"; }
		}
		
		
		public override string description
		{
			get { return "Runs a custom script, can be waitable or not."; }
		}


		public override void AssignValues (List<ActionParameter> parameters)
		{
			WaitableScript = AssignComponent <WaitableScript> (ScriptID, WaitableScript);
			
			base.AssignValues (parameters);
		}
		
		
		public override float Run ()
		{
			if (!HasRun || WaitableScript.RunRepeatedly)
			{
				if (!HasRun)
				{
					WaitableScript.Reset ();
				}

				WaitableScript.Run ();
				HasRun = true;
			}

			bool finished = !willWait.Value || WaitableScript.IsFinished ();

			isRunning = !finished;

			if (finished)
			{
				HasRun = false;
			}

			if (!finished)
			{
				return 0.01f;
			}
			return 0f;
		}


		public override void Skip ()
		{
			WaitableScript.Skip ();
		}


		override public void Reset (ActionList actionList)
		{
			HasRun = false;
			base.Reset (actionList);
		}

	}

}
