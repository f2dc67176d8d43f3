/*
 * Each frame, copies the shared wind time and position factor into this sprite's shared material,
 * or sets the time to zero while animated foliage is off.
 */
using UnityEngine;
using AC;

[RequireComponent(typeof(SpriteRenderer))]
public class GrassWind : MonoBehaviour
{
	public bool ShowWind;

	private SpriteRenderer Grass;

	public void Start()
	{
		Grass = GetComponent<SpriteRenderer>();
		// This overrides any value set in the inspector, so wind display starts off.
		ShowWind = false;
	}

	public void Update()
	{
		if (!KRSettings.AnimatedFoliage)
		{
			Grass.sharedMaterial.SetFloat("_GrassTime", 0);
			return;
		}

		Wind wind = AC.KickStarter.Wind;
		Grass.sharedMaterial.SetFloat("_ShowWind", ShowWind ? 1 : 0);
		Grass.sharedMaterial.SetFloat("_GrassTime", wind.GetWindTime(0));
		Grass.sharedMaterial.SetVector("_PositionMultiplier", wind.PositionMultiplier);
	}
}
