/*
 * Plays one sprite animation clip on a character as a timed action, using the wait and flag fields
 * of the base play-anim action. AssignValues resolves the character, its child SpriteAnim, the
 * clip and three bool parameters. Run is then called again and again, and the float it returns is
 * the delay before the next call. Across those calls it steps through a pre-wait, an optional wait
 * for idle, the clip, an optional return to a facing direction and idle, and a post-wait. Skip
 * jumps straight to the clip's end state.
 */
using System.Collections.Generic;
using PowerTools;

namespace AC
{
	
	[System.Serializable]
	public class ActionPlayCharAnim : ActionPlayAnim
	{
		
		/// <summary>
		/// The direction the character turns to after a non-looping clip ends, used only when
		/// m_bFaceDir is true.
		/// </summary>
		public CharDirection m_CharDir;
		public bool m_bFaceDir = false;
		/// <summary>
		/// The fallback character given to AssignComponent; Run and Skip only use the resolved
		/// m_ActualRuntimeChar.
		/// </summary>
		public Char m_RunTimeChar;
		public bool m_bFlipped = false;
		public Char m_ActualRuntimeChar;
		public bool m_bDisableShadow = false;
		/// <summary>
		/// Set once the idle wait has finished so that later Run calls don't repeat it; Reset
		/// clears it.
		/// </summary>
		public bool hasWaitedForIdleBeforeStart = false;

		public int charDirParameterID = -1;

		public BoolParameter waitForIdleBeforeStart = new BoolParameter ();
		public BoolParameter playIdleAfter = new BoolParameter ();
		public BoolParameter snapToFinishedIdle = new BoolParameter ();

		public ActionPlayCharAnim ()
		{
			this.isDisplayed = true;
		}


		/// <summary>
		/// All three bool parameters default to true for a newly created action.
		/// </summary>
		public override void OnCreation ()
		{
			playIdleAfter.Value = true;
			waitForIdleBeforeStart.Value = true;
			snapToFinishedIdle.Value = true;
			base.OnCreation ();
		}

		
		public override ActionCategory category
		{ 
			get { return ActionCategory.Character; }
		}

		
		public override string title
		{
			get { return "Play Anim"; }
		}
		
		
		public override string description
		{
			get { return "Plays Single Animation on Character"; }
		}


		/// <summary>
		/// Run calls this itself with a null list after the post-wait, which rearms the idle wait
		/// for the next run.
		/// </summary>
		override public void Reset (ActionList actionList)
		{
			hasWaitedForIdleBeforeStart = false;
			base.Reset (actionList);
		}


		override public void AssignValues (List<ActionParameter> parameters)
		{
			// The character comes from the parameter or the constant ID, falling back to
			// m_RunTimeChar.
			m_ActualRuntimeChar = AssignComponent<Char> (parameters, parameterID, constantID, m_RunTimeChar, true);

			if (m_ActualRuntimeChar == null)
			{
				UnityEngine.Debug.LogError ("Missing character reference!");
			}

			// The animator is searched for in the character's children; if none is found, Run and
			// Skip return early.
			spriteAnimator = m_ActualRuntimeChar.GetComponentInChildren<SpriteAnim> ();
			clip = AssignObject <UnityEngine.AnimationClip> (parameters, animParameterID, clip);
			waitForIdleBeforeStart.AssignValue (parameters);
			playIdleAfter.AssignValue (parameters);
			snapToFinishedIdle.AssignValue (parameters);

			base.AssignValues (parameters);
		}

		
		override public float Run ()
		{
			// The flip is applied before the animator check, so the renderer is flipped even when
			// no animator exists.
			AnimEngine animEngine = m_ActualRuntimeChar.GetAnimEngine ();

			UnityEngine.SpriteRenderer spriteRenderer = m_ActualRuntimeChar.GetComponentInChildren<UnityEngine.SpriteRenderer>();
			if (spriteRenderer)
			{
				spriteRenderer.flipX = m_bFlipped;
			}

			if (spriteAnimator == null)
			{
				return 0f;
			}

			// A manual sprite replaces the clip entirely: the sprite is shown, the shadow is set,
			// and the action ends at once with no waits.
			if (manualSprite)
			{
				m_ActualRuntimeChar.SetShadowVisibility (!m_bDisableShadow);
				spriteAnimator.SetManualSprite (manualSprite);
				return 0f;
			}

			// First call only: returns waitBefore, so the next call comes after that delay.
			if (!bFirstWaitDone)
			{
				bFirstWaitDone = true;
				isRunning = true;
				return waitBefore;
			}

			// If the character is neither idle nor entering idle, its entry idle is restarted. The
			// action then polls at defaultPauseTime until the entry idle finishes. Example: a
			// walking character gets PlayEntryIdle, and Run keeps returning the pause until
			// IsEnteringIdle is false.
			if (waitForIdleBeforeStart.Value && !hasWaitedForIdleBeforeStart)
			{
				if (!animEngine.IsIdle () && !animEngine.IsEnteringIdle ())
				{
					animEngine.AllowIdleDuringCutscene ();
					animEngine.Reset ();
					animEngine.PlayEntryIdle (false);
				}
				m_ActualRuntimeChar._Update ();
				if (animEngine.IsEnteringIdle ())
				{
					isRunning = true;
					return defaultPauseTime;
				}
				isRunning = false;
				hasWaitedForIdleBeforeStart = true;
			}

			// First playback pass. For a non-looping clip that is waited on, Run returns the clip
			// length. For example, a 1.5 s clip returns 1.5, so the next call lands near the
			// clip's end.
			if (!bPlaying)
			{
				m_ActualRuntimeChar.charState = CharState.Custom;
				spriteAnimator.Play (clip, 1f);
				spriteAnimator.SetSpeed (animSpeed);
				bPlaying = true;
				isRunning = true;
				m_ActualRuntimeChar.SetShadowVisibility (!m_bDisableShadow);

				if (!clip.isLooping && willWait.Value)
				{
					return clip.length;
				}
			}

			// Waiting continues while the clip is still playing; a looping clip with willWait
			// keeps polling here.
			if (willWait.Value && spriteAnimator.IsPlaying (clip))
			{
				isRunning = true;
				return defaultPauseTime;
			}
			
			isRunning = false;
			
			// Only non-looping clips restore the character. It faces m_CharDir, drops back to Idle
			// with its shadow shown, and either snaps to the end of entry idle (both flags true)
			// or plays entry idle from its start.
			if (!clip.isLooping)
			{
				if (m_bFaceDir)
				{
					m_ActualRuntimeChar.SetLookDirection (m_CharDir.GetLookVector (), true);
					spriteAnimator.Deactivate ();

					m_ActualRuntimeChar.charState = CharState.Idle;
					m_ActualRuntimeChar._Update ();
					m_ActualRuntimeChar.SetShadowVisibility (true);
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
				}

				if (spriteRenderer)
				{
					spriteRenderer.flipX = false;
				}
			}

			// The post-wait is returned once; the following call resets the action and returns 0.
			if (!bSecondWaitDone)
			{
				isRunning = true;
				bSecondWaitDone = true;
				return waitAfter;
			}

			isRunning = false;
			Reset (null);
			return 0f;
		}


		/// <summary>
		/// Skip reaches Run's end state without waiting. It shows the manual sprite, or
		/// skipEndFrame when one is specified; otherwise it plays the clip and jumps a non-looping
		/// clip to normalized time 1, then restores facing and idle as Run does. Looping clips are
		/// left playing.
		/// </summary>
		override public void Skip ()
		{
			UnityEngine.SpriteRenderer spriteRenderer = m_ActualRuntimeChar.GetComponentInChildren<UnityEngine.SpriteRenderer> ();
			if (spriteRenderer)
			{
				spriteRenderer.flipX = m_bFlipped;
			}

			if (spriteAnimator == null)
			{
				return;
			}
			m_ActualRuntimeChar.SetShadowVisibility (!m_bDisableShadow);

			if (manualSprite)
			{
				spriteAnimator.SetManualSprite (manualSprite);
				return;
			}

			if (specifySkipEndFrame && skipEndFrame != null)
			{
				spriteAnimator.SetManualSprite (skipEndFrame);
				return;
			}

			m_ActualRuntimeChar.charState = CharState.Custom;
			spriteAnimator.Play (clip, 1f);
			if (clip.isLooping)
			{
				return;
			}
			spriteAnimator.SetNormalizedTime (1f);

			if (m_bFaceDir)
			{
				AnimEngine animEngine = m_ActualRuntimeChar.GetAnimEngine ();

				m_ActualRuntimeChar.SetLookDirection (m_CharDir.GetLookVector (), true);
				spriteAnimator.Deactivate ();

				m_ActualRuntimeChar.charState = CharState.Idle;
				m_ActualRuntimeChar._Update ();
				m_ActualRuntimeChar.SetShadowVisibility (true);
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
			}
		}
		
	}
	
}
