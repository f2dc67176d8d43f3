/*
 * Runs the action list each time Adventure Creator finishes loading a save, listening only while
 * enabled.
 */
using UnityEngine;
using AC;

public class CallALOnSaveLoaded : CallAL
{
	//On Enable subscribe this to game state loaded event
	void OnEnable()
	{
		KickStarter.eventManager.OnFinishLoading += OnSaveLoaded;
	}
	//On disable unsubscribe it from game state loaded event
	void OnDisable()
	{
		// Unsubscribing is skipped when the event manager no longer exists.
		if(KickStarter.eventManager)
		{
			KickStarter.eventManager.OnFinishLoading -= OnSaveLoaded;
		}
	}
	
	//Subscribe this for game state loaded event
	private void OnSaveLoaded()
	{
		Call ("Save loaded");
	}
}
