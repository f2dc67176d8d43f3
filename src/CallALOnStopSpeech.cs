/*
 * Runs the action list whenever speech stops, either for any character or only for CharToRunFor.
 */
using UnityEngine;
using AC;

public class CallALOnStopSpeech : CallAL
{
	//Connect to an AC character. If it's null it will execute for any character.
	public Char CharToRunFor = null;
	
	private void OnEnable()
	{
		KickStarter.eventManager.OnStopSpeech += StopSpeech;
	}
	
	private void OnDisable()
	{
		KickStarter.eventManager.OnStopSpeech -= StopSpeech;
	}
	
	private void StopSpeech(Char speakingcharacter)
	{
		// This uses the same filter as the start-speech trigger: null lets every speaker through.
		if (CharToRunFor == null || CharToRunFor == speakingcharacter)
		{
			Call ("StopSpeech");
		}
	}
	
	
}
