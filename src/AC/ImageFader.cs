/*
 * Fades a UI Image, and optionally the Images GetComponentsInChildren finds under it at Awake,
 * between transparent and opaque on unscaled time. Fade records direction and duration, stops any
 * running fade, then either starts FadeRoutine or, for a duration of zero or less, goes straight
 * to EndFade. FadeRoutine back-dates fadeStartTime from the current alpha so DoFade's linear
 * formula resumes from there. DoFade then writes alpha each frame until it passes the target, and
 * EndFade sets exactly 0 or 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace AC
{
	public class ImageFader : MonoBehaviour
	{
		public Image image;
		public bool affectChildren = false;

		[HideInInspector]
		public bool isFading;
		[HideInInspector]
		public float fadeStartTime;
		[HideInInspector]
		public float fadeTime;
		[HideInInspector]
		public FadeType fadeType;

		private Image[] childImages = null;

		private Coroutine currentFadeRoutine;

		void Awake()
		{
			isFading = false;

			if (affectChildren)
			{
				// Cached once, so Images added later are not faded; with affectChildren false the
				// array stays null and SetAlpha writes image alone.
				childImages = image.GetComponentsInChildren<Image>();
			}
		}


		public void SetAlpha (float _alpha)
		{
			if (affectChildren && childImages != null)
			{
				foreach (Image childImage in childImages)
				{
					SetSpriteAlpha (childImage, _alpha);
				}
			}
			else
			{
				SetSpriteAlpha (image, _alpha);
			}
		}

		public float GetAlpha()
		{
			return image.color.a;
		}
		
		public void Fade (FadeType fadeType, float fadeTime, bool forceCompleteTransition = true, Texture2D temporaryTexture = null, bool waitUntilUnpaused = false)
		{
			this.fadeTime = fadeTime;
			this.fadeType = fadeType;

			// Stopping the old routine keeps two fades from writing alpha in the same frame.
			if (currentFadeRoutine != null)
			{
				StopCoroutine(currentFadeRoutine);
				currentFadeRoutine = null;
			}

			if (this.fadeTime > 0f)
			{
				currentFadeRoutine = StartCoroutine(FadeRoutine(forceCompleteTransition, temporaryTexture, waitUntilUnpaused));
			}
			else
			{
				if (temporaryTexture)
				{
					SetTemporaryTexture(temporaryTexture);
				}
				EndFade();
			}
		}

		private IEnumerator FadeRoutine(bool forceCompleteTransition, Texture2D temporaryTexture, bool waitUntilUnpaused)
        {
			// Held a frame at a time while the save system reports a game loading; with
			// waitUntilUnpaused false this loop is skipped.
			while (waitUntilUnpaused && KickStarter.saveSystem.loadingGame != LoadingGame.No)
            {
				yield return new WaitForEndOfFrame();
            }

			isFading = true;
			float currentAlpha = GetAlpha();

			if (forceCompleteTransition)
			{
				currentAlpha = (fadeType == FadeType.fadeIn) ? 0f : 1f;
				SetAlpha(currentAlpha);
			}

			if (fadeType == FadeType.fadeOut)
			{
				// Back-dating makes the formula yield currentAlpha now: fading out from 0.75 with
				// fadeTime 2 sets the start 2.5 seconds ago, so alpha reaches 0 in 1.5 seconds.
				fadeStartTime = Time.unscaledTime - ((2f - currentAlpha) * fadeTime);
			}
			else
			{
				// Fading in from 0.25 with fadeTime 2 also back-dates 2.5 seconds and reaches 1 in
				// 1.5, so the remaining time scales with the remaining distance.
				fadeStartTime = Time.unscaledTime - ((1f + currentAlpha) * fadeTime);
			}

			if (temporaryTexture)
			{
				SetTemporaryTexture(temporaryTexture);
			}

			yield return DoFade();
		}
		

		public void ShowInstant (Texture2D temporaryTexture)
		{
			SetAlpha (1f);
			SetTemporaryTexture (temporaryTexture);
		}


		public void HideInstant()
		{
			SetAlpha (0f);
		}


		private void SetTemporaryTexture (Texture2D temporaryTexture)
		{
			image.sprite = Sprite.Create (temporaryTexture, new Rect(0.0f, 0.0f, temporaryTexture.width, temporaryTexture.height), new Vector2(0.5f,0.5f), 100.0f, 0, SpriteMeshType.FullRect);
		}


		private void EndFade()
		{
			isFading = false;

			// Snaps to the exact end value, since DoFade's last step can overshoot past 0 or 1.
			if (fadeType == FadeType.fadeIn)
			{
				SetAlpha(1f);
			}
			else
			{
				SetAlpha(0f);
			}
		}


		private void SetSpriteAlpha (Image _image, float alpha)
		{
			Color thisColor = _image.color;
			thisColor.a = alpha;
			_image.color = thisColor;
		}


		private void SetEnabledState (bool value)
		{
			image.enabled = value;

			if (affectChildren && childImages != null)
			{
				foreach (Image childImage in childImages)
				{
					childImage.enabled = value;
				}
			}
		}


		private IEnumerator DoFade()
		{
			SetEnabledState(true);
			float alpha = GetAlpha();

			if (fadeType == FadeType.fadeIn)
			{
				while (alpha < 1f)
				{
					// Unscaled time keeps the pace independent of Time.timeScale, including a
					// scale of 0.
					alpha = -1f + ((Time.unscaledTime - fadeStartTime) / fadeTime);
					SetAlpha (alpha);
					
					yield return null;
				}
			}
			else
			{
				while (alpha > 0f)
				{
					alpha = 2f - ((Time.unscaledTime - fadeStartTime) / fadeTime);
					SetAlpha (alpha);
					
					yield return null;
				}
			}

			EndFade();
		}

	}

}
