/*
 * A falling rock that splashes once it drops below its WaterLine: Splash is moved to the water
 * surface and shown. SplashOffset picks the water height between the line's Max and Min positions.
 */
using UnityEngine;

public class RockSplash : MonoBehaviour
{
	public WaterLine WaterLine;
	public GameObject Splash;
	[Range(0f, 1f)]
	public float SplashOffset;

	private bool hasSplashed;

	private void OnEnable()
	{
		hasSplashed = false;
	}

	private void Update()
	{
		if (hasSplashed || WaterLine == null || !WaterLine.HasHitWater(transform.position.y, SplashOffset))
		{
			return;
		}

		hasSplashed = true;
		if (Splash != null)
		{
			Splash.transform.position = WaterLine.GetSplashPosition(transform.position, SplashOffset);
			Splash.SetActive(true);
		}
	}
}
