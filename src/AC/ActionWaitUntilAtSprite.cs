/*
 * Polls a GameObject until its child SpriteRenderer shows one of the listed sprites, or until
 * waiting no longer applies. The object is resolved from a parameter or ConstantID in
 * AssignValues. Each Run re-reads the renderer, Animator and SpriteAnim found in its children.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace AC
{
	/// <summary>
	/// Pauses the Action List until the sprite renderer of a
	/// GameObject displays one of the given sprites.
	/// </summary>
	[System.Serializable]
	public class ActionWaitUntilAtSprite : Action
	{
		public int constantID = -1;
		public int parameterID = -1;
		
		public GameObject renderObj;
		protected GameObject runtimeObj;

		public List<Sprite> lSprites = new List<Sprite> ();
		public bool WaitIfNoAnimIsRunning = false;

		public ActionWaitUntilAtSprite ()
		{
			this.isDisplayed = true;
		}


		public override ActionCategory category { get { return ActionCategory.Object; }}
		public override string title { get { return "Wait for sprite"; }}
		public override string description { get { return "Waits until the sprite renderer is displaying a particular sprite."; }}


		public override void AssignValues (List<ActionParameter> parameters)
		{
			runtimeObj = AssignGameObject (parameters, parameterID, constantID, renderObj);
			
			base.AssignValues (parameters);
		}


		public override float Run ()
		{
			isRunning = true;
			SpriteRenderer lSprRend = runtimeObj.GetComponentInChildren<SpriteRenderer>();
			Animator charAnimator = runtimeObj.GetComponentInChildren<Animator>();
			PowerTools.SpriteAnim lSprAnimator = runtimeObj.GetComponentInChildren <PowerTools.SpriteAnim>();
			AnimationClip clip = lSprAnimator ? lSprAnimator.GetCurrentAnimation () : null;

			foreach (Sprite spr in lSprites)
			{
				// Waiting continues only while a non-null sprite differs from the listed one and
				// either layer 0's normalizedTime is below 1, the current clip loops, or
				// WaitIfNoAnimIsRunning is set. For example, a one-shot animation at
				// normalizedTime 1.0 with the flag off ends the wait even on a different sprite. A
				// null sprite ends it at once.
				if (lSprRend.sprite != null && lSprRend.sprite != spr && (charAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime < 1f || (clip != null && clip.isLooping) || WaitIfNoAnimIsRunning))
					continue;
				else
				{
					isRunning = false;
					return 0f;
				}
			}

			// No listed sprite ended the wait, or the list is empty, so polling continues.
			return defaultPauseTime;
		}
	}
}
