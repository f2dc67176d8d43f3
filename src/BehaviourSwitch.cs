/*
 * Single-behaviour switch. Awake applies EnableOnStart, and TurnOn or TurnOff set the one
 * Behaviour's enabled flag, with no state kept or saved.
 */
using AC;
using UnityEngine;
using UnityEngine.Serialization;

public class BehaviourSwitch : MonoBehaviour
{
	[InfoAttribute("Call TurnOn() or TurnOff() to enable/disable the connected behaviours.", true)]
	[FormerlySerializedAs("enableOnStart")]
	public bool EnableOnStart;

	[FormerlySerializedAs("component")]
	public Behaviour Behaviour;

	void Awake()
	{
		Switch(EnableOnStart);
	}
	
	public void TurnOn() { Switch(true); }
	public void TurnOff() { Switch(false); }

	void Switch(bool turnOn)
	{
		Behaviour.enabled = turnOn;
	}
}
