/*
 * Waits like the single-output sprite wait, polling a child SpriteRenderer for one of the listed
 * sprites, but it also remembers which list entry ended the wait. Run stores that index, and End
 * hands it to ProcessResult to choose the output socket. The object is resolved only by
 * ConstantID, with no parameter.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace AC
{
	/// <summary>
	/// Pauses the Action List until the sprite renderer of a GameObject
	/// displays one of the given sprites, then continues through that sprite's output.
	/// </summary>
	[System.Serializable]
	public class ActionWaitUntilAtSpriteMultiple : ActionCheckMultiple
	{
		public int constantID = -1;
		
		public GameObject renderObj;
		protected GameObject runtimeObj;

		public List<Sprite> lSprites = new List<Sprite> ();
		public bool bMultipleOutputs = false;
		public bool WaitIfNoAnimIsRunning = false;

		/// <summary>
		/// Index of the first list entry that ended the wait. It is only set when Run returns 0.
		/// </summary>
		private int iFoundSprite;

		public ActionWaitUntilAtSpriteMultiple ()
		{
			this.isDisplayed = true;
			// Starts with one socket. The number of outputs is whatever numSockets holds when End
			// runs.
			numSockets = 1;
		}


		public override ActionCategory category { get { return ActionCategory.Object; }}
		public override string title { get { return "Wait for sprite (Multiple)"; }}
		public override string description { get { return "Waits until the sprite renderer is displaying a particular sprite."; }}


		public override void AssignValues (List<ActionParameter> parameters)
		{
			runtimeObj = AssignGameObject (parameters, -1, constantID, renderObj);
			
			base.AssignValues (parameters);
		}

		public override float Run ()
		{
			isRunning = true;
			SpriteRenderer lSprRend = runtimeObj.GetComponentInChildren<SpriteRenderer>();
			Animator charAnimator = runtimeObj.GetComponentInChildren <Animator>();
			PowerTools.SpriteAnim lSprAnimator = runtimeObj.GetComponentInChildren <PowerTools.SpriteAnim>();
			AnimationClip clip = lSprAnimator ? lSprAnimator.GetCurrentAnimation () : null;

			for (int i = 0; i < lSprites.Count; i++)
			{
				// The first entry that fails the wait condition wins. Because the Animator and
				// clip checks do not depend on the entry, a finished, non-looping animation ends
				// the wait at index 0.
				if (lSprRend.sprite != null && lSprRend.sprite != lSprites[i] && (charAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime < 1f || (clip != null && clip.isLooping) || WaitIfNoAnimIsRunning))
					continue;
				else
				{
					isRunning = false;
					iFoundSprite = i;
					return 0f;
				}
			}

			return defaultPauseTime;
		}

		public override ActionEnd End (List<Action> actions)
		{
			// For example, a match at list index 2 passes 2 to ProcessResult.
			return ProcessResult (iFoundSprite, actions);
		}
	}
}
