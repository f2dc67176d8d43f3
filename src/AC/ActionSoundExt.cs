/*
 * Implements a sound action that plays, fades in, fades out or stops a Sound, and scales playback
 * by a per-action volume. Run is polled. The first call sets isRunning and starts the change.
 * Later calls while isRunning is set either wait for playback or the fade to end, or clear the
 * flag.
 */
using UnityEngine;

namespace AC
{
	[System.Serializable]
	public class ActionSoundExt : ActionSound
	{
		/// <summary>
		/// Per-action multiplier, combined with the clip's own level in the Play and FadeIn
		/// branches below.
		/// </summary>
		public float volume = 1;
		public ActionSoundExt ()
		{
			this.isDisplayed = true;
		}
		
		public override ActionCategory category { get { return ActionCategory.Sound; }}
		public override string title { get { return "Play"; }}
		public override string description { get { return "Extended version of Play Sound with volume control."; }}

		public override float Run ()
		{
			if (runtimeSound == null)
			{
				return 0f;
			}

			if (!isRunning)
			{
				isRunning = true;

				// With ignoreIfPlaying set, Play and FadeIn do nothing if the chosen clip is
				// already playing. With no clip chosen, they do nothing if anything is playing.
				if (ignoreIfPlaying)
				{
					if (soundAction == SoundAction.Play || soundAction == SoundAction.FadeIn)
					{
						if (audioClip != null && runtimeSound.IsPlayingClip (audioClip))
						{
							return 0f;
						}
						else if (audioClip == null && runtimeSound.IsPlaying ())
                        {
							return 0f;
                        }
					}
				}


				if (audioClip && runtimeSound.GetComponent <AudioSource> ())
				{
					// Set Audioclip & Volume
					if (soundAction == SoundAction.Play || soundAction == SoundAction.FadeIn)
					{
						runtimeSound.GetComponent <AudioSource> ().clip = audioClip;
						// The two factors multiply, so a volume of 0.5 with Volumes.GetVolume
						// returning 0.8 gives 0.4, applied with zero transition time.
						runtimeSound.ChangeRelativeVolume (volume * Volumes.GetVolume(audioClip), 0f);
					}
				}

				if (soundAction == SoundAction.Play)
				{
					if (audioClip)
					{
						runtimeSound.Play (loop);
						if (!loop && willWait.Value)
						{
							return defaultPauseTime;
						}
					}
				}
				else if (soundAction == SoundAction.FadeIn)
				{
					if (fadeTime <= 0f)
					{
						runtimeSound.Play (loop);
					}
					else
					{
						runtimeSound.FadeIn (fadeTime, loop);
						if (!loop && willWait.Value)
						{
							return defaultPauseTime;
						}
					}
				}
				else if (soundAction == SoundAction.FadeOut)
				{
					if (fadeTime <= 0f)
					{
						runtimeSound.Stop ();
					}
					else
					{
						runtimeSound.FadeOut (fadeTime);
						// Waiting on a fade returns the whole fade time, so the next call lands on
						// the FadeOut branch below and finishes at once.
						if (willWait.Value)
						{
							return fadeTime;
						}
					}
				}
				else if (soundAction == SoundAction.Stop)
				{
					runtimeSound.Stop ();

					if (affectChildren)
					{
						// Enumerating a Transform yields only its direct children, so deeper Sound
						// objects keep playing.
						foreach (Transform childTransform in runtimeSound.transform)
						{
							if (childTransform.GetComponent <Sound>())
							{
								childTransform.GetComponent <Sound>().Stop ();
							}
						}
					}
				}
			}
			else
			{
				if (soundAction == SoundAction.FadeOut)
				{
					isRunning = false;
					return 0f;
				}
				else
				{
					// Play and FadeIn keep polling until the Sound stops playing.
					if (runtimeSound.IsPlaying ())
					{
						return defaultPauseTime;
					}
					else
					{
						isRunning = false;
					}
				}
			}

			return 0f;
		}
	}

}
