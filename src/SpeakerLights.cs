/*
 * Flickers a sprite while a chosen Adventure Creator character speaks. Speech start and stop
 * events toggle a flag, and Update picks a random colour between MinimumColor and MaximumColor
 * only on a FrameLockedTime tick, so the flicker runs at FrameRate rather than at the render rate.
 */
using AC;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpeakerLights : MonoBehaviour
{
    public int FrameRate = 10;
    public Color MinimumColor = new Color(1, 1, 1, 0.5f);
    public Color MaximumColor = new Color(1, 1, 1, 1);
    public Char Speaker;
    
    private bool animate;
    private FrameLockedTime frameTime;
    private SpriteRenderer spriteRenderer;

    private void OnEnable()
    {
        KickStarter.eventManager.OnStartSpeech += OnStartSpeech;
        KickStarter.eventManager.OnStopSpeech += OnStopSpeech;

        spriteRenderer = GetComponent<SpriteRenderer>();
        // Created anew on each enable, so a changed FrameRate takes effect after re-enabling.
        frameTime = new FrameLockedTime(FrameRate);
    }
    
    private void OnDisable()
    {
        KickStarter.eventManager.OnStartSpeech -= OnStartSpeech;
        KickStarter.eventManager.OnStopSpeech -= OnStopSpeech;
    }

    private void OnStartSpeech(Speech speech, Char speakingcharacter, string speechtext, int lineid)
    {
        if (speakingcharacter == Speaker)
        {
            animate = true;
        }
    }
    
    private void OnStopSpeech(Char speakingcharacter)
    {
        if (speakingcharacter == Speaker)
        {
            animate = false;
        }
        // The sprite is blanked when any character stops speaking, not only when Speaker does.
        spriteRenderer.color = new Color(0, 0, 0, 0);
    }

    private void Update()
    {
        if (animate)
        {
            frameTime.Update();
            if (frameTime.FrameChanged)
            {
                spriteRenderer.color = Color.Lerp(MinimumColor, MaximumColor, Random.Range(0f, 1f));
            }
        }
    }
}
