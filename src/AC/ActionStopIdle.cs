/*
 * Picks the target character (the player or a resolved one), plays its exit-idle animation if it
 * is idle or entering idle, and can keep returning a pause so the action reruns until that exit
 * finishes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AC
{

	[System.Serializable]
	public class ActionStopIdle : Action
	{

		public bool isPlayer;
		public int parameterID;
		public int constantID = 0;
		public Char character;
		public Char runtimeCharacter;

		public override ActionCategory category
		{
			get { return ActionCategory.Character; }
		}

		public override string title
		{
			get { return "Stop Idle"; }
		}

		public override string description
		{
			get { return "Stops idle animation for character."; }
		}

		public override void AssignValues (List<ActionParameter> parameters)
		{
			if (isPlayer)
			{
				runtimeCharacter = KickStarter.player;
			}
			else
			{
				runtimeCharacter = AssignComponent<Char>(parameters, parameterID, constantID, character, true);
			}
			
			base.AssignValues (parameters);
		}


		public override float Run ()
		{
			return StopIdle ();
		}


		public override void Skip ()
		{
			StopIdle ();
		}


		private float StopIdle ()
		{
			AnimEngine animEngine = runtimeCharacter.GetAnimEngine ();
			// On the first call, a character that is neither idle nor entering idle ends the
			// action at once, and isRunning stays false.
			if (!isRunning)
			{
				if (!animEngine.IsIdle () && !animEngine.IsEnteringIdle ())
				{
					return 0f;
				}
				isRunning = true;

				// An exit-idle that is already playing is not restarted.
				if (!animEngine.IsExitingIdle ())
				{
					animEngine.PlayExitIdle ();
				}
			}

			// Returning a nonzero pause keeps the action running, and later calls skip the block
			// above because isRunning is already true.
			if (willWait.Value && animEngine.IsExitingIdle ())
			{
				return defaultPauseTime;
			}
			
			// Clearing isRunning lets the next run of this action start afresh.
			isRunning = false;
			return 0f;
		}
	}

}
