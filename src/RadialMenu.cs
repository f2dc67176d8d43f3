/*
 * Lays out one RadialButton per option around a circle. All buttons are shown or hidden together
 * in one DOTween sequence that runs on unscaled time, so it also plays while the game is paused.
 * Each toggle first finishes any running fade. Hiding deactivates the object only after the
 * buttons have faded out.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RadialMenu : MonoBehaviour
{
    private readonly List<RadialButton> buttons = new List<RadialButton>();
    
    public RadialButton buttonPrefab;
    public PoemOptions poemOptions;
    public List<TranslatedText> options;
    public int radialDiameter;
    public float ButtonFadeDuration;
    public AnimationCurve ButtonYPlacement;
    
    /// <summary>
    /// Starts true so PoemOptions' first Toggle(false) isn't skipped by the same-state check.
    /// </summary>
    public bool IsActive { get; private set; } = true;
    private Sequence fadeSequence;
    
    public void Init(List<TranslatedText> radialOptions)
    {
        options = radialOptions;

        for (var index = 0; index < options.Count; index++)
        {
            var button = Instantiate(buttonPrefab, transform, false);
            button.Init(poemOptions, options[index], index, CalculateButtonPosition(index), ButtonFadeDuration);
            buttons.Add(button);
        }
    }
    
    public void Toggle(bool state, bool instant = false)
    {
        if (IsActive == state)
            return;
        
        // Completing jumps the old sequence to its end, including a pending SetActive(false),
        // before the object may be re-enabled below.
        CompleteCurrentFade();
        fadeSequence = DOTween.Sequence()
            .SetUpdate(isIndependentUpdate: true);

        if (state)
        {
            gameObject.SetActive(true);
            foreach (var button in buttons)
                fadeSequence.Join(button.FadeIn());
        }
        else
        {
            foreach (var button in buttons)
                fadeSequence.Join(button.FadeOut());
            fadeSequence.AppendCallback(() => gameObject.SetActive(false));
        }
        
        // Snaps the buttons straight to their final alpha and position.
        if (instant) CompleteCurrentFade();
        
        IsActive = state;
    }

    private void CompleteCurrentFade()
    {
        fadeSequence?.Complete(true);
        fadeSequence = null;
    }
    
    private Vector3 CalculateButtonPosition(int i)
    {
        // Example: with 4 options, button 0 sits straight up and button 1 at angle π/2 (sin 1, cos
        // 0), directly to the right.
        var angleStep = Mathf.PI * 2 / options.Count * i;
        var localX = Mathf.Sin(angleStep);
        var localY = Mathf.Cos(angleStep);
        
        // The curve reshapes the vertical offset from the absolute cosine, while the sign keeps
        // the button above or below centre.
        localY = Mathf.Sign(localY) * ButtonYPlacement.Evaluate(Mathf.Abs(localY));
        // x runs from -radialDiameter to radialDiameter; y depends on the curve's output.
        return new Vector3(localX, localY, 0) * radialDiameter;
    }
}
