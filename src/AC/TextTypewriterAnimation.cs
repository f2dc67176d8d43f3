/*
 * Reveals a translated line one character at a time on the bottom label, with key sounds, optional
 * pauses and centring measured against the finished text. Show translates the text, turns
 * [delay:N] tags into WritingDelay records, clears and turns on the menu, then hands this object
 * to the canvas's TextBottomAnimator. StartAnimation relies on the translatedText, delays and
 * textElement that Show set. After the last character it waits DisplayTime and turns the menu off
 * over FadeTime.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AC
{

    [System.Serializable]
    public class WritingDelay
    {
        /// <summary>
        /// Index in the tag-stripped text before which the pause is taken.
        /// </summary>
        public int StartIndex;
        public float Delay;

        public WritingDelay(int index, float delay)
        {
            StartIndex = index;
            Delay = delay;
        }
    }

    public class TextTypewriterAnimation : TextBottomAnimation
    {

        public string OriginalText;
        public int LineID;
        public Color Color;

        public float TypewriterAnimDuration;
        public float DisplayTime;
        public float FadeTime;

        private string translatedText;
        private int TextLength => translatedText.Length;

        private Menu menu;
        private MenuLabel textElement;
        private AudioSource audioSource;

        private float waitTime;

        private List<WritingDelay> delays;

        private TypewriterSounds typewriterSounds;

        public bool IsMenuOn => menu.IsEnabled();

        public void Show()
        {
            translatedText = KickStarter.runtimeLanguages.GetTranslation(OriginalText, LineID);
            // ToList runs the iterator at once, and the iterator rewrites translatedText as it
            // goes, so it must finish before TextLength or StartAnimation read the text.
            delays = FilterOutDelays().ToList();

            menu = PlayerMenus.GetMenuWithName("DisplayBottom");
            textElement = menu.GetElementWithName("TextBottom") as MenuLabel;

            // Clear text before animation starts
            textElement.label = "";

            menu.TurnOn(false);
            textElement.SetColor(Color);
            textElement.lineID = -1;
            textElement.UpdateLabelText();

            // Per-character time comes from the stripped length: a duration of 2 over 10
            // characters gives 0.2 seconds each, before jitter.
            waitTime = TypewriterAnimDuration / TextLength;
            audioSource = menu.LoadedRuntimeCanvas.GetComponentInChildren<AudioSource>();

            typewriterSounds = menu.LoadedRuntimeCanvas.GetComponentInChildren<TypewriterSounds>();

            var animator = menu.LoadedRuntimeCanvas.GetComponentInChildren<TextBottomAnimator>();
            animator.SetFont(animator.typewriterFont);
            animator.StartAnimation(this);
        }

        private IEnumerable<WritingDelay> FilterOutDelays()
        {
            while (true)
            {
                const string DELAY = "[delay:";
                var index = translatedText.IndexOf(DELAY, System.StringComparison.Ordinal);

                if (index == -1)
                {
                    yield break;
                }

                var endIndex = translatedText.IndexOf("]", index, System.StringComparison.Ordinal);

                // The number between the tag and the next ']' is parsed with the invariant
                // culture, so "0.5" reads the same in every locale.
                var length = float.Parse(translatedText.Substring(index + DELAY.Length, endIndex - (index + DELAY.Length)), System.Globalization.CultureInfo.InvariantCulture);

                yield return new WritingDelay(index, length);

                // Removing the tag lets the next search find the following one and keeps later
                // indices in stripped-text terms: "Hi[delay:0.5] there" yields index 2 and becomes
                // "Hi there".
                translatedText = translatedText.Remove(index, endIndex - index + 1);
            }
        }


        public IEnumerator StartAnimation()
        {
            var rectTransform = textElement.uiText.rectTransform;
            var originalOffset = rectTransform.anchoredPosition.x;

            textElement.uiText.text = translatedText;

            // Center text by the end offset
            var fullTextWidth = Utility.GetTextWidth(textElement.uiText);
            // Measuring the whole string first gives the width that every later step centres
            // against.
            rectTransform.anchoredPosition = new Vector3(-(fullTextWidth / 2.0f), rectTransform.anchoredPosition.y);

            textElement.uiText.text = translatedText.Substring(0, 1);

            var pixelShift = 0.0f;

            for (var i = 0; i < translatedText.Length; i++)
            {
                // Only the first record at an index is used, so two adjacent tags that share an
                // index pause for the first one only.
                var delay = delays.FirstOrDefault(d => d.StartIndex == i);

                if (delay != null)
                {
                    yield return new WaitForSeconds(delay.Delay);
                }

                var currentText = translatedText.Substring(0, i + 1);
                textElement.label = currentText;
                textElement.uiText.text = currentText;

                textElement.IgnoreTranslation = true;
                textElement.UpdateLabelText();

                // Center while text "grows" with letters
                var width = Utility.GetTextWidth(textElement.uiText);
                // Half the width not yet shown: a full width of 200 with 50 shown gives an offset
                // of 75, moving the label 75 left of originalOffset.
                var offset = (fullTextWidth - width) / 2.0f;

                // Fix pixel glitch from text alignment by hard-shifting half a pixel.
                pixelShift = (fullTextWidth % 2.0f) * 0.5f;
                rectTransform.anchoredPosition = new Vector3(originalOffset - offset - pixelShift, rectTransform.anchoredPosition.y);

                audioSource.clip = translatedText[i] == ' ' ? typewriterSounds.SpacebarSound : typewriterSounds.KeySound;

                audioSource.pitch = Random.Range(0.98f, 1.02f);
                audioSource.Play();

                var randomOffset = waitTime * 0.5f;
                // Jitter of up to half the base wait: 0.2 gives a wait between 0.1 and 0.3
                // seconds.
                var randomWaitTime = waitTime + Random.Range(-randomOffset, randomOffset);

                yield return new WaitForSeconds(randomWaitTime);
            }

            yield return new WaitForSeconds(DisplayTime);
            menu.TurnOff(true, FadeTime);

            // Restore fixed pixel shift from above.
            rectTransform.anchoredPosition = new Vector3(originalOffset, rectTransform.anchoredPosition.y);
        }
    }
}
