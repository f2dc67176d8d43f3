/*
 * Awake records the Image's authored alpha and hides the image. The late-enable hook then fades
 * the image out and, if PlayOnAwake is set, starts a coroutine. The coroutine alternates random
 * off and on waits drawn from OffTime and OnTime. Each time the image turns on, it may be mirrored
 * on either axis at random, and DOTween fades it back to the recorded alpha.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Continuously fades an image on and off.
/// </summary>
public class ImageBlink : LateEnabledBehaviour
{
	public Range OnTime = new Range();

	public Range OffTime = new Range();

	public float FadeTime = 0.3f;

	public bool PlayOnAwake;

	public bool RandomFlipHorizontal;
	public bool RandomFlipVertical;

	private Image blinkImage;
	private float initialAlpha;

	private Coroutine blinkRoutine;

	void Awake()
	{
		blinkImage = GetComponent<Image>();

		// The authored alpha is kept as the target of every fade in, because the image is then set
		// to zero.
		initialAlpha = blinkImage.color.a;

		blinkImage.SetAlpha(0);
	}

	protected override void OnLateEnable()
	{
		TurnOff();

        if (PlayOnAwake)
			StartBlinking();
	}

	protected override void OnLateDisable()
	{

	}

	/// <summary>
	/// Starts the process of continuously blinking this image
	/// </summary>
	public void StartBlinking()
	{
		blinkRoutine = StartCoroutine(ContinuouslyBlink());
	}

	/// <summary>
	/// Stops the process of continuously blinking this image
	/// </summary>
	public void StopBlinking()
	{
		if (blinkRoutine != null)
			StopCoroutine(blinkRoutine);

		blinkRoutine = null;

		TurnOff();
	}

	IEnumerator ContinuouslyBlink()
	{
		while (true)
		{
			// Each cycle begins hidden and waits an off time before showing.
			yield return new WaitForSeconds(OffTime.RandomValue());

			TurnOn();

			yield return new WaitForSeconds(OnTime.RandomValue());

			TurnOff();
		}
	}

	void TurnOn()
	{
		float GetOrientation(bool shouldFlip)
		{
			if (shouldFlip)
			{
				// Random.Range with int bounds excludes the upper bound, so it yields 0 or 1,
				// giving an even chance of -1 or 1.
				return Random.Range(0, 2) != 0 ? -1 : 1;
			}
			else
			{
				return 1;
			}
		}

		blinkImage.rectTransform.localScale = new Vector3(GetOrientation(RandomFlipHorizontal), GetOrientation(RandomFlipVertical), 1);

		// The fade runs for FadeTime, and that time counts within the on wait that follows.
		blinkImage.DOFade(initialAlpha, FadeTime);
	}

	void TurnOff()
	{
		blinkImage.DOFade(0, FadeTime);
	}
}
