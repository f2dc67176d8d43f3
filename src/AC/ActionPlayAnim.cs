/*
 * Plays an AnimationClip, or shows a fixed sprite, through a PowerTools SpriteAnim, with optional
 * pauses before and after. Run is a sequence guarded by bFirstWaitDone, bPlaying and
 * bSecondWaitDone, and Reset sets these from the wait lengths. AssignValues resolves the animator,
 * clip and waits from parameters beforehand. Skip jumps to an end state without waiting.
 */
using UnityEngine;
using System.Collections.Generic;
using PowerTools;

namespace AC
{
	/** Plays an animation, using PowerTools' SpriteAnim script*/
	[System.Serializable]
	public class ActionPlayAnim : Action
	{
		public AnimationClip clip;
        public SpriteAnim spriteAnimator;
		protected bool bPlaying;
		public Sprite manualSprite;
        public float animSpeed = 1.0f;
        public float waitBefore, waitAfter;
        public bool bFirstWaitDone, bSecondWaitDone;
		
		/// <summary>
		/// The animator actually driven at runtime; the serialized spriteAnimator is only its
		/// fallback source.
		/// </summary>
		public SpriteAnim runtimeAnimator;
		
		public int constantID = 0;
		
		public int parameterID = -1;
		public int animParameterID = -1;
		public int parameterIDWaitBefore = -1;
		public int parameterIDWaitAfter = -1;
        public bool specifySkipEndFrame;
        public Sprite skipEndFrame;
		
		
		public ActionPlayAnim ()
		{
			this.isDisplayed = true;
		}


		public override ActionCategory category { get { return ActionCategory.Hotspot; }}
		public override string title { get { return "Play Animation"; }}
		public override string description { get { return "Plays Single Animation on Hotspot"; }}


		public override void AssignValues (List<ActionParameter> parameters)
		{
            runtimeAnimator = AssignComponent<SpriteAnim>(parameters, parameterID, constantID, spriteAnimator);
            clip = AssignObject <AnimationClip> (parameters, animParameterID, clip);
			waitBefore = AssignFloat (parameters, parameterIDWaitBefore, waitBefore);
			waitAfter = AssignFloat (parameters, parameterIDWaitAfter, waitAfter);
			base.AssignValues (parameters);
		}		
		
		
		public override void Reset (ActionList actionList)
		{
			bPlaying = false;
			// A wait of zero or less counts as already done, so that step is skipped.
			bFirstWaitDone = (waitBefore <= 0.0f);
			bSecondWaitDone = (waitAfter <= 0.0f);
            if (runtimeAnimator != null)
                runtimeAnimator.SetSpeed(1.0f);
			base.Reset (actionList);
		}
		
		
		public override float Run ()
		{
			if (!bFirstWaitDone)
			{
				if (waitBefore > 0)
				{
					bFirstWaitDone = true;
					isRunning = true;
					// waitBefore is returned as the delay before the next Run call, which then
					// continues past this step.
					return waitBefore;
				}
			}
			// A manual sprite replaces the clip entirely: the sprite is set, waitAfter is waited
			// once, and the action finishes.
			if (manualSprite)
			{
                runtimeAnimator.SetManualSprite(manualSprite);

                if (!bSecondWaitDone)
                {
                    isRunning = true;
                    bSecondWaitDone = true;
                    return waitAfter;
                }

				isRunning = false;
				return 0f;
			}


			// Only a clip that ends on its own can be waited for, so looping clips and a false
			// willWait never block.
			bool shouldWait = clip && !clip.isLooping && willWait.Value;

			if (!bPlaying)
			{
                runtimeAnimator.Play(clip, 1.0f);
                runtimeAnimator.SetSpeed(animSpeed);

                bPlaying = true;
				isRunning = true;
				if (shouldWait)
				{
					// The clip's length is returned without scaling by animSpeed. For example, a
					// 2-second clip at speed 0.5 still returns 2, and the IsPlaying poll below
					// covers the rest.
					return clip.length;
				}
			}
			
			if (shouldWait && runtimeAnimator.IsPlaying (clip))
			{
				isRunning = true;
				return defaultPauseTime;
			}

            if (!bSecondWaitDone)
            {
                isRunning = true;
                bSecondWaitDone = true;
                return waitAfter;
            }

            isRunning = false;
			// Reset(null) re-arms the flags so the action can play again on its next run.
			Reset (null);

			return 0f;
		}
		

		public override void Skip ()
		{
            if (runtimeAnimator == null)
                return;

            if (manualSprite)
            {
                runtimeAnimator.SetManualSprite(manualSprite);
                return;
			}               
            
            // Skip order is the manual sprite first, then the chosen end frame, then the clip
            // itself.
            if (specifySkipEndFrame && skipEndFrame != null)
            {
                runtimeAnimator.SetManualSprite(skipEndFrame);
                return;
            }
            
            // Skip to end of anim
            if (runtimeAnimator.gameObject.activeSelf && runtimeAnimator.gameObject.activeInHierarchy)
            {
                runtimeAnimator.Play(clip, 1.0f);
                if (willWait.Value && clip && !clip.isLooping)
                {
                    // Normalized time 1 is the clip's end, so a waiting, non-looping clip lands on
                    // its final pose; otherwise the clip simply starts playing.
                    runtimeAnimator.SetNormalizedTime(1.0f);
                }
			}
		}
		
	}
	
}
