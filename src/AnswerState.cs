/*
 * Shows the status of one quiz answer. It looks up a named objective and sorts it into three
 * cases: null, labelled "Correct", or any other state. For each case it swaps the answer icon,
 * shows or hides the matching QuizForm input element, and either makes the input background
 * transparent or restores its colour. The check runs when the component is late-enabled and again
 * after every finished load.
 */
using AC;
using UnityEngine;
using UnityEngine.UI;

public class AnswerState : LateEnabledBehaviour
{
    public string ObjectiveName;
    public string InputFieldName;
    
    public Image InputFieldBackground;
    public Image RandyAnswerIcon;
    public Sprite UncheckedIcon;
    public Sprite WrongIcon;
    public Sprite CorrectIcon;
    
    private Color originalBackgroundColor;

    private void Awake()
    {
        // Captured once so the unanswered and wrong cases can restore the background after the
        // correct case set it fully transparent.
        originalBackgroundColor = InputFieldBackground.color;
    }

    protected override void OnLateEnable()
    {
        UpdateAnswerState();
        // Paired with the removal in OnLateDisable, so a disabled answer does not react to loads.
        KickStarter.eventManager.OnFinishLoading += UpdateAnswerState;
    }

    protected override void OnLateDisable()
    {
        KickStarter.eventManager.OnFinishLoading -= UpdateAnswerState;
    }

    private void UpdateAnswerState()
    {
        var objective = KickStarter.runtimeObjectives.GetObjective(ObjectiveName);
        var menuElement = PlayerMenus.GetElementWithName("QuizForm", InputFieldName);

        // A null objective is treated as unanswered: neutral icon, editable field, original
        // background.
        if (objective == null)
        {
            RandyAnswerIcon.sprite = UncheckedIcon;
            menuElement.IsVisible = true;
            InputFieldBackground.color = originalBackgroundColor;
            return;
        }

        // Only the exact label "Correct" counts; any other state label shows the wrong icon and
        // keeps the field editable.
        if (objective.CurrentState.Label == "Correct")
        {
            RandyAnswerIcon.sprite = CorrectIcon;
            menuElement.IsVisible = false;
            InputFieldBackground.color = new Color(0f, 0f, 0f, 0f);
        }
        else
        {
            RandyAnswerIcon.sprite = WrongIcon;
            menuElement.IsVisible = true;
            InputFieldBackground.color = originalBackgroundColor;
        }
    }
}
