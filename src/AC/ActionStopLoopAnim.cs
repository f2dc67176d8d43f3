using UnityEngine;
using System.Collections.Generic;
using System;

namespace AC
{
	/// <summary>
	/// If a Hotspot has a looping animation (setup in its trigger), then allow the Action List to stop the animation.
	/// </summary>
	[System.Serializable]
	public class ActionStopLoopAnim : Action
	{
		public PowerTools.SpriteAnim spriteAnimator = null;
		
		public ActionStopLoopAnim ()
		{
			this.isDisplayed = true;
		}
		
		public override ActionCategory category { get { return ActionCategory.Hotspot; }}
		public override string title { get { return "Stop Animation"; }}
		public override string description { get { return "Stops a Single Animation that is looping"; }}

		public override float Run ()
		{
			spriteAnimator.Deactivate ();
			return 0f;
		}
	}
}
