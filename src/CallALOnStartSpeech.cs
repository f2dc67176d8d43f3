/*
 * Runs the action list whenever a character starts speaking, limited to CharToRunFor when that is
 * set. It listens only while enabled.
 */
using UnityEngine;
using AC;

public class CallALOnStartSpeech : CallAL
{
	//Connect to an AC character. If it's null it will execute for any character.
	public Char CharToRunFor = null;
	
	private void OnEnable()
	{
		KickStarter.eventManager.OnStartSpeech += StartSpeech;
	}
	
	private void OnDisable()
	{
		KickStarter.eventManager.OnStartSpeech -= StartSpeech;
	}
	
	private void StartSpeech(Speech speech, Char speakingcharacter, string speechtext, int lineid)
	{
		// The comparison is by reference, so only that exact character instance passes.
		if (CharToRunFor == null || CharToRunFor == speakingcharacter)
		{
			Call ("StartSpeech");
		}
	}
}
