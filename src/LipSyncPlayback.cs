/*
 * Drives a character's mouth sprite from speech events. A speech start for the watched character,
 * unless its line ID is on the ignore list, records the line and its start time, and Update then
 * shows the shape for the elapsed time every frame. A speech stop shows the rest shape X and, if
 * HideWhenNotSpeaking is set, clears the sprite 0.2 s later.
 */
using System.Collections;
using System.Collections.Generic;
using AC;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class LipSyncPlayback : MonoBehaviour
{
    public Char Character;
    public MouthShapes MouthShapes;
    public bool HideWhenNotSpeaking;

    [Info("Optional")]
    public List<int> LineIDsToIgnore = new List<int>();

    /// <summary>
    /// -1 means no line is playing, which makes Update return early.
    /// </summary>
    private int playingLineID = -1;
    private float startTime;

    private SpriteRenderer spriteRenderer;
    private Coroutine delayedIdle;

    private void OnEnable()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        if (HideWhenNotSpeaking)
        {
            spriteRenderer.sprite = null;
        }

        KickStarter.eventManager.OnStartSpeech += OnStartSpeech;
        KickStarter.eventManager.OnStopSpeech += OnStopSpeech;
    }

    private void OnDisable()
    {
        KickStarter.eventManager.OnStartSpeech -= OnStartSpeech;
        KickStarter.eventManager.OnStopSpeech -= OnStopSpeech;

        StopSpeech();
    }

    private void OnStartSpeech(Speech speech, Char speakingCharacter, string speechText, int lineID)
    {
        if (speakingCharacter != Character || LineIDsToIgnore.Contains(lineID))
        {
            return;
        }

        StopSpeech();

        playingLineID = lineID;
        startTime = Time.time;

        // Called at once so the first shape shows in this frame instead of the next one.
        Update();
    }

    private void OnStopSpeech(Char speakingCharacter)
    {
        if (speakingCharacter != Character)
        {
            return;
        }

        StopSpeech();

        if(HideWhenNotSpeaking)
        {
            delayedIdle = StartCoroutine(DelayedIdleReturn());
        }
    }

    private void StopSpeech()
    {
        playingLineID = -1;
        // Cancelling the pending hide stops an earlier stop's coroutine from blanking the sprite
        // of a new line.
        spriteRenderer.sprite = MouthShapes.GetSprite('X');

        if(delayedIdle != null)
        {
            StopCoroutine(delayedIdle);
            delayedIdle = null;
        }
    }

    private IEnumerator DelayedIdleReturn()
    {
        yield return new WaitForSeconds(0.2f);
        spriteRenderer.sprite = null;
        delayedIdle = null;
    }

    private void Update()
    {
        if (playingLineID == -1)
        {
            return;
        }

        float time = Time.time - startTime;

        char? shape = LipSyncEngine.GetShape(playingLineID, time);

        Sprite image = null;
        
        // A line missing from the lip-sync data yields null, which blanks the sprite.
        if (shape != null)
        {
            image = MouthShapes.GetSprite(shape.Value);
        }

        spriteRenderer.sprite = image;
    }
}
