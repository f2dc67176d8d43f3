/*
 * Enables or disables every listed behaviour together and records the last requested state in
 * IsEnabled. Awake applies EnableOnStart.
 */
using System.Collections.Generic;
using AC;
using UnityEngine;
using UnityEngine.Serialization;

public class BehavioursSwitch : MonoBehaviour
{
	public bool EnableOnStart;

	[InfoAttribute("Call TurnOn() or TurnOff() to enable/disable the connected behaviours.", true)]
	public List<Behaviour> Behaviours = new List<Behaviour>();

	/// <summary>
	/// Reflects the last ChangeState call, not the current enabled flags of the behaviours.
	/// </summary>
	public bool IsEnabled { get; private set; }
	
	void Awake()
	{
		ChangeState(EnableOnStart);
	}

	public void TurnOn() { ChangeState(true); }
	public void TurnOff() { ChangeState(false); }

	public void ChangeState(bool setEnabled)
	{
		IsEnabled = setEnabled;
		
		foreach (var behaviour in Behaviours)
		{
			behaviour.enabled = setEnabled;
		}
	}
}
