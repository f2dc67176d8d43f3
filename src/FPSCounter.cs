/*
 * Measures the frame rate over the last Samples frames (unscaled time). The support line is the
 * target rate marked on the counter; 0 means none.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
	public int Samples = 60;

	private readonly Queue<float> frameTimes = new Queue<float>();
	private int supportLineFPS;

	private void Update()
	{
		frameTimes.Enqueue(Time.unscaledDeltaTime);
		while (frameTimes.Count > Samples)
		{
			frameTimes.Dequeue();
		}
	}

	public float GetAverage()
	{
		float seconds = frameTimes.Sum();
		return seconds > 0f ? frameTimes.Count / seconds : 0f;
	}

	public void SetSupportLineFPS(int fps)
	{
		supportLineFPS = fps;
	}

	public void ResetSupportLineFPS()
	{
		supportLineFPS = 0;
	}
}
