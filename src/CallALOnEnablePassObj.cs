/*
 * Each enable writes this game object into parameter 0, then runs the list.
 */
using UnityEngine;

public class CallALOnEnablePassObj : CallAL
{
	public void OnEnable()
	{
		SetParameter(0, gameObject);
		
		Call("Call");
	}
}
