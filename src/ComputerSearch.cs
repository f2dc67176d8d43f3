/*
 * Drives a search screen: the typed text is turned into a list of keys by one translation table,
 * each key is looked up in a second table, and the texts found fill a fixed pool of row objects
 * under ResultsParent, with unused rows hidden. The typed term and the searched term are kept in
 * the variables SearchTerm and ConfirmedSearchTerm, so LoadSavedSearch can rebuild the same screen
 * later. OnEnable must run before any search because it caches the row pool and the input element.
 * Each search also shows or hides a no-results element and switches the scrollbar mode.
 */
using AC;
using UnityEngine;
using UnityEngine.UI;

public class ComputerSearch : MonoBehaviour
{
    public Text SearchText;
    public TranslationTexts SearchKeywords;
    public TranslationTexts SearchResults;
    public GameObject ResultsParent;
    public CustomScrollRect ResultsScrollRect;
    public Variables Variables;
    public SearchResultSelection Selection;

    /// <summary>
    /// The length of this pool caps how many results appear, so keys beyond it are not shown.
    /// </summary>
    SearchLineInfo[] resultLines;
    MenuInput inputField;

    public void OnEnable()
    {
        // Filled only on the first enable, so rows added under the parent later are not picked up.
        if (resultLines == null)
        {
            resultLines = ResultsParent.GetComponentsInChildren<SearchLineInfo>();
        }

        inputField = PlayerMenus.GetElementWithName("LibraryComputer", "Input") as MenuInput;
    }

    //called when starting the minigame/closing out the game
    public void Reset()
    {
        // Reset can run before the component was ever enabled, so this makes sure the row pool and
        // input element exist before PerformSearch uses them.
        OnEnable();

        SearchText.text = "";
        Variables.GetVariable("SearchTerm").SetStringValue("");
        Variables.GetVariable("ConfirmedSearchTerm").SetStringValue("");

        Selection.ResetSelection();
        // An empty query still runs a search, so the rows and the no-results element match
        // whatever GetKeys returns for empty text.
        PerformSearch("");
    }

    public void LoadSavedSearch()
    {
        string stringValue = Variables.GetVariable("SearchTerm").TextValue;
        SearchText.text = stringValue;
        inputField.SetLabel(stringValue);

        string confirmedText = Variables.GetVariable("ConfirmedSearchTerm").TextValue;
        // The results come from the searched term, not the typed one, so text that was edited but
        // never searched does not change the restored list.
        PerformSearch(confirmedText);

        Selection.LoadSavedSearch();
    }

    public void UserPerformedSearch()
    {
        PerformSearch(SearchText.text);
        // The selection is cleared after the rows are refilled so that it refers to the new list.
        Selection.ResetSelection();
    }

    public void SearchPreview()
    {
        Variables.GetVariable("ConfirmedSearchTerm").SetStringValue(SearchText.text);
    }

    void PerformSearch(string text)
    {
        //gets list of keys to populate
        var results = SearchKeywords.GetKeys(text);

        Variables.GetVariable("ConfirmedSearchTerm").SetStringValue(text);

        //populate lines
        for (int i = 0; i < resultLines.Length; i++)
        {
            // Row i shows key i; for example, with 5 rows and 3 keys, rows 0 to 2 are filled and
            // rows 3 and 4 are hidden.
            if (i < results.Count)
            {
                var key = results[i];
                var resultText = SearchResults.GetTranslation(key);

                // A key with no result text hides its row but still counts in results.Count, so
                // the no-results element stays hidden.
                if (resultText != null)
                {
                    resultLines[i].SetLineInfo(resultText);
                    resultLines[i].gameObject.SetActive(true);
                }
                else
                {
                    Debug.LogError($"No search line text found for key: {key}. Make sure that the Search translation texts has a corresponding result for this key.");
                    resultLines[i].gameObject.SetActive(false);
                }
            }
            else
            {
                resultLines[i].gameObject.SetActive(false);
            }
        }

        MenuElement noResultsElement = PlayerMenus.GetElementWithName("LibraryComputer", "NoResultsContainer");

        // There's no category. Give feedback to the user they didn't type something we know exists
        if (results.Count == 0)
        {
            noResultsElement.Show(0f);

            // Disable the scroll-grubs since there's no results.
            ResultsScrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
        }
        else // There are results
        {
            noResultsElement.Hide(0f);

            // Re-enable the scroll-grubs in case we're switching from no results to having results
            ResultsScrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.Permanent;
        }

        // Refreshes the element in the current language after the show or hide above.
        noResultsElement.PreDisplay(0, Options.GetLanguage(), false);
    }
}
