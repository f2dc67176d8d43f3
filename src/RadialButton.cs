/*
 * One option button in a radial menu. Fading in raises its text alpha while it slides from 70% of
 * its end position out to the end position, and fading out does the reverse. Both return DOTween
 * sequences that the menu combines. Init has to run before either fade, and a click sends the
 * button's option index to the owning PoemOptions.
 */
using AC;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RadialButton : MonoBehaviour
{
    #region Properties
    
    /// <summary>
    /// Example: an end position of (100, 50) starts at (70, 35).
    /// </summary>
    private Vector3 StartPosition => endPosition * 0.7f;
    /// <summary>
    /// The slide takes three quarters of the fade time, so it finishes before the text's alpha
    /// change does.
    /// </summary>
    private float MoveTime => fadeTime * 0.75f;
    
    private PoemOptions poemOptions;
    private int optionIndex;
    private float fadeTime;
    private Text buttonText;
    private Vector3 endPosition;
    private TranslatedText optionText;

    #endregion
    
    #region Init
    
    private void Awake()
    {
        buttonText = GetComponentInChildren<Text>();
        // Invisible until the first FadeIn.
        buttonText.SetAlpha(0f);
    }

    #endregion
    
    #region Behaviour
    
    public Tween FadeIn()
    {
        // Re-read on every fade-in so a language change appears the next time the menu opens.
        buttonText.text = optionText.GetTranslatedText();
        
        transform.localPosition = StartPosition;
        return DOTween.Sequence()
            .Append(buttonText.DOFade(1f, fadeTime))
            .Join(transform.DOLocalMove(endPosition, MoveTime).SetEase(Ease.OutSine));
    }
    
    public Tween FadeOut()
    {
        return DOTween.Sequence()
            .Append(buttonText.DOFade(0f, fadeTime))
            .Join(transform.DOLocalMove(StartPosition, MoveTime).SetEase(Ease.InSine));
    }
    
    public void Init(PoemOptions options, TranslatedText text, int index, Vector3 localEndPosition, float buttonFadeSpeed)
    {
        poemOptions = options;
        optionText = text;
        optionIndex = index;
        endPosition = localEndPosition;
        fadeTime = buttonFadeSpeed;
    }
    
    public void Clicked()
    {
        poemOptions.SelectionChanged(optionIndex);
    }

    #endregion
}
