/*
 * Starts a randomly chosen child sprite animation every TimeBetweenStarts seconds and deactivates
 * each child once its animation ends. When there is more than one child, it never repeats the
 * previous choice.
 */
using PowerTools;
using UnityEngine;

public class RandomizeLight : MonoBehaviour
{
	public float TimeBetweenStarts;
	/// <summary>
	/// Starting below zero makes the first Update play an animation at once.
	/// </summary>
	private float startTime = float.MinValue;

	private SpriteAnim[] lightAnimations;
	private int lastIndex = 0;

	void Awake()
	{
		lightAnimations = GetComponentsInChildren<SpriteAnim>();
	}

	void PlayAnimation()
	{
		int index;
		do
		{
			index = Random.Range(0, lightAnimations.Length);
		} while (index == lastIndex && lightAnimations.Length > 1);

		lastIndex = index;

		lightAnimations[lastIndex].gameObject.SetActive(true);
		lightAnimations[lastIndex].PlayDefaultClip();

		startTime = Time.time;
	}

	public void Update()
	{
		var delta = Time.time - startTime;

		if (startTime < 0 || delta > TimeBetweenStarts)
			PlayAnimation();

		foreach (var spriteAnim in lightAnimations)
		{
			if (spriteAnim.gameObject.activeSelf && !spriteAnim.IsPlaying())
				spriteAnim.gameObject.SetActive(false);
		}
	}
}
