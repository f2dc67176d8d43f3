/*
 * Holds per-clip volume multipliers keyed by AudioClip name. GetVolume returns the listed value,
 * or 1 for unlisted clips.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Volumes
{
	private static Dictionary<string, float> list = new Dictionary<string, float>
	{
		{"aBikeStartFadeOut", 0.5f},
		{"aBikeGrabHelmet", 0.4f},
		{"aBikeSuspension", 0.3f},
		{"aBikeEnd", 0.4f},
		{"aBikeHelmDown", 0.3f},
		{"aBikeHelmGrab", 0.5f},
		{"aBikeHelmOff", 0.2f},
		{"aBikeHelmOn", 0.2f},
		{"aZippo_lighter", 0.3f},
		{"aStunGunHit", 0.65f},
		{"aStunGunCharge", 0.65f},
		{"PickupItem", 2.5f},
		{"AnsweringMachineBeep", 0.2f}
	};
	
	public static float GetVolume(AudioClip clip)
	{
		// Matching is by exact name: a clip named aZippo_lighter gives 0.3, and any unlisted name
		// gives 1.
		return list.TryGetValue(clip.name, out var volume) ? volume : 1;
	}
}
