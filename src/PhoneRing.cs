/*
 * Blinks a ringing-phone caption on and off every fClock seconds and plays the ring sound each
 * time the caption turns on. While the sceneChange action list runs, the sound fades out. The
 * caption is AC's runtime translation of RingText in the current language. Through ITranslatable,
 * the class exposes that single line to AC's translation system, which can then assign it a
 * translation ID.
 */
using AC;
using UnityEngine;
using UnityEngine.UI;

public class PhoneRing : MonoBehaviour, ITranslatable
{
    private float volume = 1f;
    public string RingText;
    Text tText;

    Sound sound;

    /// <summary>
    /// Seconds between caption toggles; at 0.5 the text turns on, off and on again at half-second
    /// steps.
    /// </summary>
    public float fClock;    // prodrzitost
    public bool playOnStart = false;

    private float fTimer = 0f;

    public ActionListAsset sceneChange;

    public int translationID;

    private void Start()
    {
        tText = GetComponent<Text>();
        sound = GetComponent<Sound>();

        sound.ForceUpdateVolume();

        if (playOnStart)
        {
            UpdateText(true);

            // Start is the only place that reads this flag, and it is cleared after its one use.
            playOnStart = false;
            sound.Play();
        }
        else
        {
            UpdateText(false);
        }
    }

    private void Update()
    {
        if (KickStarter.actionListAssetManager.IsListRunning(sceneChange))
        {
            // Volume starts at 1 and falls by one per second while the list runs, so it reaches 0
            // after one second.
            volume -= Time.deltaTime;
            sound.SetVolume(volume);
        }

        if (fTimer >= fClock)
        {
            // The timer is set back to zero rather than reduced by fClock, so any time past fClock
            // is dropped.
            fTimer = 0;

            bool enabled = !this.tText.enabled;
            UpdateText(enabled);

            if (this.tText.enabled == true)
            {
                // The ring is not restarted while the previous one is still playing.
                if (false == sound.IsPlaying())
                {
                    sound.Play();
                }
            }
        }

        fTimer += Time.deltaTime;
    }

    void UpdateText(bool enabled)
    {
        this.tText.enabled = enabled;
        // The text is fetched again on every toggle, so a language change appears at the next
        // blink.
        tText.text = KickStarter.runtimeLanguages.GetTranslation(RingText, translationID, Options.GetLanguage());
    }

    public string GetTranslatableString(int index) => RingText;
    public int GetTranslationID(int index) => translationID;
    public int GetNumTranslatables() => 1;

    public bool CanTranslate(int index) => string.IsNullOrEmpty(GetTranslatableString(index)) == false;
    /// <summary>
    /// An ID of -1 or below means no translation line has been assigned yet.
    /// </summary>
    public bool HasExistingTranslation(int index) => translationID > -1;
    public void SetTranslationID(int index, int lineID) => translationID = lineID;
    public ITranslatable.Info GetTranslationInfo(int index) => new ITranslatable.Info { Owner = string.Empty, OwnerIsPlayer = false, Type = AC_TextType.Custom };
}
