/*
 * Editor setup helper. Reset ensures a BehavioursSwitch and a RememberBehavioursState are present,
 * then adds high-pass, low-pass and distortion filters registered in the switch's list and sets
 * their starting values, so the filtered sound can be toggled and saved.
 */
using System.Linq;
using PowerTools;
using UnityEngine;

public class CompressedAudioFilters : MonoBehaviour
{
	private BehavioursSwitch behavioursSwitch;

	void Reset()
	{
		// Must come first, because AddFilterIfMissing reads this field.
		behavioursSwitch = AddBehaviourIfMissing<BehavioursSwitch>();
		AddBehaviourIfMissing<RememberBehavioursState>();

		AddFilterIfMissing<AudioHighPassFilter>();
		AddFilterIfMissing<AudioLowPassFilter>();
		AddFilterIfMissing<AudioDistortionFilter>();

		GetComponent<AudioLowPassFilter>().cutoffFrequency = 2000f;
		GetComponent<AudioHighPassFilter>().cutoffFrequency = 1300f;
		GetComponent<AudioDistortionFilter>().distortionLevel = 0.5f;
	}

	private T AddBehaviourIfMissing<T>() where T : Behaviour
	{
		var component = GetComponent<T>();
		return component != null ? component : gameObject.AddComponent<T>();
	}

	private void AddFilterIfMissing<T>() where T : Behaviour
	{
		if(!behavioursSwitch.Behaviours.Any(x => x is T)) 
			behavioursSwitch.Behaviours.Add(AddBehaviourIfMissing<T>());
	}
}
