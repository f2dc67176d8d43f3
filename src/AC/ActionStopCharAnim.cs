using UnityEngine;
using System.Collections.Generic;
using System;

namespace AC
{
	/// <summary>
	/// Stops a looping character animation manually, returning the character to idle
	/// and turning it to face a direction.
	/// </summary>
	[System.Serializable]
	public class ActionStopCharAnim : ActionPlayCharAnim
	{
		
		public ActionStopCharAnim ()
		{
			this.isDisplayed = true;
		}
		
		
		public override ActionCategory category { get { return ActionCategory.Character; }}
		public override string title { get { return "Stop Animation"; }}
		public override string description { get { return "Stops a Single Animation that is looping"; }}


		// Cutscene Actions
		
		public override void AssignValues (List<ActionParameter> parameters)
		{
			if (charDirParameterID >= 0)
			{
				ActionParameter dirParam = GetParameterWithID (parameters, charDirParameterID);
				m_CharDir = Utility.DirectionStringToEnum (dirParam.stringValue);
			}
			
			base.AssignValues (parameters);
		}
		
		
		override public float Run ()
		{
			// Deactivate the SpriteAnimator before we start to alter any sprites in the game, if the actual character is using sprites for animations
			spriteAnimator.Deactivate ();
		
			if(!m_bFaceDir)
			{
				m_CharDir = CharDirection.Down;
			}
			
			m_ActualRuntimeChar.SetShadowVisibility (true);
			m_ActualRuntimeChar.SetLookDirection(CameraExtensions.GetLookVector(m_CharDir), true);

			m_ActualRuntimeChar.charState = CharState.Idle;
			m_ActualRuntimeChar._Update ();

			SpriteRenderer actualCharSprite = m_ActualRuntimeChar.GetComponentInChildren<SpriteRenderer>();
			if (actualCharSprite)
				actualCharSprite.flipX = false;

			AnimEngine animEngine = m_ActualRuntimeChar.GetAnimEngine ();
			animEngine.Reset ();
			if (playIdleAfter.Value)
			{
				animEngine.AllowIdleDuringCutscene ();
			}

			if (playIdleAfter.Value && snapToFinishedIdle.Value)
			{
				animEngine.SkipToEntryIdleEnd (false);
			}
			else
			{
				animEngine.PlayEntryIdle (false);
			}
			
			return 0f;
		}

		
		public override void Skip ()
		{
			Run ();
		}
		
	}
	
	
}
