/*
 * The scene's wind, handed out by KickStarter.Wind. Wind time runs with game time times Speed;
 * the noise at a place samples Perlin noise at that time plus the place's position weighted by
 * PositionMultiplier (the same weights the grass shader gets), so places sway out of phase.
 * WindDirection is 1 for wind to the right and -1 for wind to the left.
 */
using UnityEngine;

public class Wind : MonoBehaviour
{
	public float Speed = 1f;
	public float WindDirection = 1f;
	public Vector4 PositionMultiplier = new Vector4(1f, 1f, 0f, 0f);

	public float GetWindTime(float offset)
	{
		return Time.time * Speed + offset;
	}

	/// <summary>Noise between 0 and 1.</summary>
	public float GetWindNoise(Vector3 position, float offset)
	{
		return Noise.cnoise01(GetWindTime(offset) + position.x * PositionMultiplier.x + position.y * PositionMultiplier.y, 0f);
	}
}
