/*
 * Scores full-length guesses against a password kept in an Adventure Creator variable and shows
 * the counts as coloured rich-text numbers. Each guess is read from the input variable, not from
 * the input field. TryPassword compares the guess with the target position by position and pushes
 * a summary line onto a newest-first history capped at MaxHistoryEntries. A language change
 * re-reads the per-language target, resets the length limit and wipes that history.
 */
using AC;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PasswordValidator : MonoBehaviour
{
    public Variables DecryptVariables;
    public Variables StationaryVariables;

    public GameObject historyEntryPrefab;
    public Transform historyEntriesParent;
    public InputField passwordInputField;
    public Text correctResult;
    public Text wrongPlaceResult;
    public Text wrongResult;

    public Color CorrectColor;
    public Color WrongPlaceColor;
    public Color WrongColor;

    public int MaxHistoryEntries = 10;

    private GVar targetPassVariable;
    private GVar inputPassVariable;

    private string GetTargetPassString()
    {
        return targetPassVariable.GetValueString(Options.GetLanguage());
    }

    private void OnEnable()
    {
        // Both variables are looked up once and kept across enables, while the language handler
        // below is added and removed in pairs so it never runs twice.
        if (targetPassVariable == null)
        {
            targetPassVariable = StationaryVariables.GetVariable("DecryptionPassword");
        }

        if (inputPassVariable == null)
        {
            inputPassVariable = DecryptVariables.GetVariable("InputPassword");
        }

        KickStarter.eventManager.OnChangeLanguage += OnChangeLanguage;
    }

    private void OnDisable()
    {
        KickStarter.eventManager.OnChangeLanguage -= OnChangeLanguage;
    }

    private void Start()
    {
        UpdateInputFieldLimit();
    }

    private void OnChangeLanguage(int language)
    {
        UpdateInputFieldLimit();

        //Clear the history entries
        foreach (Transform child in historyEntriesParent)
        {
            Destroy(child.gameObject);
        }
    }

    private void UpdateInputFieldLimit()
    {
        // This limit and the length check in TryPassword together mean that only guesses exactly
        // as long as the target get scored.
        passwordInputField.characterLimit = GetTargetPassString().Length;
    }

    public void TryPassword()
    {
        string targetPassString = GetTargetPassString();
        string currentPass = inputPassVariable.textVal;
        // A guess that is too short leaves the previous results on screen and adds no history
        // line.
        if (currentPass.Length < targetPassString.Length)
        {
            return;
        }

        int correctResultCount = 0;
        int wrongPlaceResultCount = 0;
        var neededDict = targetPassString.Distinct().ToDictionary(c => c, c => 0);

        // Only the first targetPassString.Length characters of the guess are compared. An exact
        // match counts as correct, and a match found only after upper-casing counts toward
        // wrongPlaceResultCount. For target "Ab3" and guess "aB3", positions 0 and 1 differ only
        // in case and position 2 matches, giving correct 1, wrong place 2 and wrong 0.
        for (int i = 0; i < targetPassString.Length; i++)
        {
            if (targetPassString[i] == currentPass[i])
            {
                correctResultCount++;
                neededDict[targetPassString[i]]++;
            }
            else if (targetPassString.ToUpper()[i] == currentPass.ToUpper()[i])
            {
                wrongPlaceResultCount++;
            }
        }

        correctResult.text = FormatCorrect(correctResultCount);
        wrongPlaceResult.text = FormatWrongPlace(wrongPlaceResultCount);

        // Each compared position falls into exactly one bucket, so the three counts always add up
        // to the target length.
        int wrongResultCount = targetPassString.Length - correctResultCount - wrongPlaceResultCount;
        wrongResult.text = FormatWrong(wrongResultCount);

        AddHistoryEntry(currentPass, correctResultCount, wrongPlaceResultCount, wrongResultCount);
    }

    public void ValidateInput()
    {
        string currentPass = inputPassVariable.textVal;
        GVar error = DecryptVariables.GetVariable("InputError");
        // An empty guess reports EMPTY even though it is also too short. An empty error string
        // means the guess is long enough to score.
        if (string.IsNullOrEmpty(currentPass))
        {
            error.textVal = "EMPTY";
        }
        else if (currentPass.Length < GetTargetPassString().Length)
        {
            error.textVal = "TOO_SHORT";
        }
        else
        {
            error.textVal = "";
        }
    }

    private void AddHistoryEntry(string currentPass, int correct, int wrongPlace, int wrong)
    {
        // This produces lines such as "aB3 - 1:2:0", with each number wrapped in its own colour
        // tag.
        AddHistoryEntry(currentPass + " - " + FormatCorrect(correct) + ":" + FormatWrongPlace(wrongPlace) + ":" + FormatWrong(wrong));
    }

    private string GetColorString(Color color)
    {
        return ColorUtility.ToHtmlStringRGBA(color);
    }

    private string FormatCorrect(int correct)
    {
        return $"<color=#{GetColorString(CorrectColor)}>{correct}</color>";
    }

    private string FormatWrongPlace(int wrongPlace)
    {
        return $"<color=#{GetColorString(WrongPlaceColor)}>{wrongPlace}</color>";
    }

    private string FormatWrong(int wrong)
    {
        return $"<color=#{GetColorString(WrongColor)}>{wrong}</color>";
    }

    public void AddHistoryEntry(string entryText)
    {
        GameObject newHistoryEntry = Instantiate(historyEntryPrefab, historyEntriesParent);
        // New entries go on top. Once the count passes MaxHistoryEntries, the child at that index
        // is destroyed, which is the oldest one. With a cap of 10, adding an eleventh entry
        // removes the one at index 10.
        newHistoryEntry.transform.SetAsFirstSibling();
        Text text = newHistoryEntry.GetComponent<Text>();
        text.text = entryText;

        if (historyEntriesParent.childCount > MaxHistoryEntries)
        {
            Destroy(historyEntriesParent.GetChild(MaxHistoryEntries).gameObject);
        }
    }
}
