/*
 * Runs the action list every time this component is enabled.
 */
using UnityEngine;

public class CallALOnEnable : CallAL
{

	public void OnEnable()
	{
		Call("Call");
	}
}
