/*
 * Shows one line on the "DisplayBottom" menu's "TextBottom" label, fading in, holding, then fading
 * out. The constructor looks up the menu and label, so both must exist when the object is created.
 * Show fills the label, turns the menu on and hands this object to the canvas's
 * TextBottomAnimator. StartAnimation waits out fade-in plus display before turning the menu off.
 */
using System.Collections;
using UnityEngine;

namespace AC
{
    public class TextFadeAnimation : TextBottomAnimation
    {

        public string OriginalText;
        public int LineID;
        public Color Color;
        public bool IsVisible => menu.IsVisible();

        public float DisplayTime;
        public float FadeTime;

        /// <summary>
        /// Fade in, display and fade out together: DisplayTime 3 and FadeTime 0.5 give 4 seconds.
        /// </summary>
        public float FullTime => DisplayTime + (FadeTime * 2);

        private readonly Menu menu;
        private readonly MenuLabel textElement;

        public TextFadeAnimation()
        {
            menu = PlayerMenus.GetMenuWithName("DisplayBottom");
            textElement = menu.GetElementWithName("TextBottom") as MenuLabel;
        }

        public void Show()
        {
            textElement.SetColor(Color);
            textElement.label = OriginalText;
            textElement.IgnoreTranslation = false;
            textElement.lineID = LineID;
            textElement.UpdateLabelText();

            menu.fadeSpeed = FadeTime;
            menu.TurnOn(true);

            var animator = menu.LoadedRuntimeCanvas.GetComponentInChildren<TextBottomAnimator>();
            animator.SetFont(animator.normalFont);
            animator.StartAnimation(this);
        }


        public IEnumerator StartAnimation()
        {
            yield return new WaitForSeconds(FadeTime + DisplayTime);
            menu.TurnOff(true, FadeTime);
        }
    }
}
