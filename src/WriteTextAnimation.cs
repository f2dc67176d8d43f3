/*
 * Animates a menu button's label changing to a new text by resizing the mask that parents its
 * Text, running repeatedly as a waitable step. The first Run or Skip reads the button name and the
 * new text from AC variables, measures both widths and sets an end time. Each Run then lerps the
 * mask width. At the end it writes the final label, restores the mask and clears started, so the
 * next use reads the variables again.
 */
using UnityEngine;
using AC;
using UnityEngine.UI;

public class WriteTextAnimation : WaitableScript
{
    public Variables Variables;
    public string TextButtonMenuName;
    private const float timePerPixel = 0.025f;
    private bool started;
    private MenuButton addedNote;
    private float showEndTime;
    private string endText;
    private string translatedEndText;
    private int endTextID;
    private float startWidth;
    private float endWidth;
    private RectTransform maskTransform;
    private float initialMaskWidth;

    public WriteTextAnimation()
    {
        this.RunRepeatedly = true;
    }

    public void OnEnable()
    {
        KickStarter.eventManager.OnBeforeLoading += OnLoading;
    }

    public void OnDisable()
    {
        ResetNoteWidth();

        if (KickStarter.eventManager)
        {
            KickStarter.eventManager.OnBeforeLoading -= OnLoading;
        }
    }

    private float TotalTime
    {
        get
        {
            // The duration is 0.025 seconds per pixel of width change, so 200 to 320 pixels takes
            // 120 × 0.025 = 3 seconds. When the widths are equal, Elapsed reports 1 and the
            // animation finishes on its first Run.
            return Mathf.Abs(endWidth - startWidth) * timePerPixel;
        }
    }

    private float Elapsed
    {
        get
        {
            return TotalTime > 0f ? Mathf.Clamp01(1f - (showEndTime - Time.time) / TotalTime) : 1f;
        }
    }

    public override void Run()
    {
        if (!started)
        {
            this.SetVariables();
        }

        SetWidth(Mathf.Lerp(startWidth, endWidth, Elapsed));

        if (this.IsFinished())
        {
            FinishAnimation();
        }
    }

    public override void Skip()
    {
        if (!started)
        {
            this.SetVariables();
        }

        FinishAnimation();
    }

    public override bool IsFinished()
    {
        return Elapsed >= 1f;
    }

    public override void Reset()
    {
        // Reinitialize when loading and subsequently skipping
        started = false;
    }

    private void SetVariables()
    {
        // Get elements and initial text
        string textButtonName = Variables.GetVariable("TextButtonName").TextValue;
        addedNote = PlayerMenus.GetElementWithName(TextButtonMenuName, textButtonName) as MenuButton;
        addedNote.IsVisible = true;
        addedNote.PreDisplay(-1, Options.GetLanguage(), false);
        maskTransform = addedNote.uiText.transform.parent.GetComponent<RectTransform>();
        initialMaskWidth = maskTransform.sizeDelta.x;
        string initialText = addedNote.label;

        // Widths
        startWidth = GetTextWidth(initialText);
        endText = Variables.GetVariable("NewText").TextValue;
        translatedEndText = KickStarter.runtimeLanguages.GetTranslation(endText);
        endTextID = Variables.GetVariable("NewTextID").IntegerValue;
        endWidth = GetTextWidth(translatedEndText);

        // When the text grows, the new label goes in before the mask opens, so it is revealed
        // gradually. When the text shrinks, the old label stays while the mask closes, and
        // FinishAnimation writes the new one.
        if (endWidth > startWidth)
        {
            // Change to end text before running if the animation is going in
            SetLabelEnd();
        }

        // Time
        showEndTime = Time.time + TotalTime;

        started = true;
    }

    private void SetLabelEnd()
    {
        addedNote.label = endText;
        addedNote.lineID = endTextID;
    }

    private void SetWidth(float width)
    {
        maskTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }

    private void FinishAnimation()
    {
        SetLabelEnd();
        addedNote.uiText.text = translatedEndText;
        addedNote.ParentMenu.Recalculate();
        // The mask returns to its width from before the animation, not to endWidth.
        SetWidth(initialMaskWidth);
        Reset();
    }

    private float GetTextWidth(string text)
    {
        Text textField = addedNote.uiText;
        TextGenerationSettings settings = textField.GetGenerationSettings(textField.rectTransform.rect.size);
        return new TextGenerator().GetPreferredWidth(text, settings);
    }

    private void OnLoading(SaveFile savefile)
    {
        ResetNoteWidth();
    }

    private void ResetNoteWidth()
    {
        // Only acts during an animation, so a disable or a load mid-animation leaves the mask at
        // its original width rather than a partial one.
        if (started)
        {
            SetWidth(initialMaskWidth);
        }
    }
}
