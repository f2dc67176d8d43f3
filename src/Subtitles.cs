/*
 * Fades two subtitle CanvasGroups, the left for the player's speech and the right for any other
 * speaker. A speech start picks the side and hides the other at once. A speech stop clears that
 * side's flag 0.02 s later unless a new start cancels it. Update moves each alpha toward its flag
 * at 8 per second in and 5 per second out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Character = AC.Char;
using Random = UnityEngine.Random;


public class Subtitles : MonoBehaviour
{
    public CanvasGroup LeftSubtitle;
    public CanvasGroup RightSubtitle;

    bool useLeftSubtitle;
    bool useRightSubtitle;
    
    Character speakingCharacter;
    
    public void Awake()
    {
	    AC.KickStarter.eventManager.OnStartSpeech += OnStartSpeech;
	    AC.KickStarter.eventManager.OnStopSpeech += OnStopSpeech;
	    
	    // Found out auto-display happens before Awake()
	    if(AC.KickStarter.dialog.speechList.Count > 0)
	    {
		    // Replays the start handling for the last entry in speechList, so a line already
		    // showing gets a side.
		    AC.Speech speech = AC.KickStarter.dialog.speechList[^1];
		    OnStartSpeech(speech, speech.GetSpeakingCharacter());
	    }
    }
    
    public void OnDestroy()
    {
	    if (!AC.KickStarter.eventManager) return;
		
	    AC.KickStarter.eventManager.OnStartSpeech -= OnStartSpeech;
	    AC.KickStarter.eventManager.OnStopSpeech -= OnStopSpeech;
    }

    public void OnEnable()
    {
	    AC.KickStarter.eventManager.OnMenuForceOff += OnMenuForcedOff;
    }
    public void OnDisable()
    {
	    // The flags are kept, so a side still in use fades back in after re-enabling.
	    LeftSubtitle.alpha = 0;
	    RightSubtitle.alpha = 0;
	    AC.KickStarter.eventManager.OnMenuForceOff -= OnMenuForcedOff;
    }

    void OnMenuForcedOff(AC.Menu _menu)
    {
	    LeftSubtitle.alpha = 0;
	    RightSubtitle.alpha = 0;
	    
	    if (_menu.title == "Subtitles")
	    {
		    Cameras.GetCamRender().Render(); // Render once after turning off subtitles
	    }
    }

    void OnStartSpeech(AC.Speech speech, Character character, string speechText = "", int lineID = -1)
    {
	    if(speech.isBackground) return;
	    
	    // Stop any pending dialogue stopping transitions
	    StopAllCoroutines();

	    speakingCharacter = character;
	    // A null or non-player speaker uses the right side.
	    useLeftSubtitle = character == AC.KickStarter.player;
	    useRightSubtitle = !useLeftSubtitle;
    
	    // Disable non-used
	    if (useLeftSubtitle)
	    {
		    RightSubtitle.alpha = 0;
	    }
	    else
	    {
		    LeftSubtitle.alpha = 0;
	    }
	    
    }

    void OnStopSpeech(Character character)
    {
	    // Only the speaker of the last started line can clear a side.
	    if (!isActiveAndEnabled || speakingCharacter != character) return;
	    
	    StartCoroutine(DisableSubtitlesDelayed(character == AC.KickStarter.player));
    }

    IEnumerator DisableSubtitlesDelayed(bool disableLeft)
    {
	    yield return new WaitForSeconds(0.02f);
	    if (disableLeft)
	    {
		    useLeftSubtitle = false;
	    }
	    else
	    {
		    useRightSubtitle = false;
	    }
    }

    void Update()
    {
	    float fadeInRate = 8 * Time.deltaTime;
	    float fadeOutRate = -5 * Time.deltaTime;

	    float leftMod = useLeftSubtitle ? fadeInRate : fadeOutRate;
	    float rightMod = useRightSubtitle ? fadeInRate : fadeOutRate;
	    AddAlpha(leftMod, rightMod);
    }

    void AddAlpha(float leftChange, float rightChange)
    {
	    // Clamp01 keeps each alpha between 0 and 1, however long a fade runs.
	    SetAlpha(Mathf.Clamp01(LeftSubtitle.alpha + leftChange), Mathf.Clamp01(RightSubtitle.alpha + rightChange));
    }

    void SetAlpha(float leftAlpha, float rightAlpha)
    {
	    LeftSubtitle.alpha = leftAlpha;
	    RightSubtitle.alpha = rightAlpha;
    }
}
