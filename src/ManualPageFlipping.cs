/*
 * Pages through a manual. Translated code lines are split into pages that fit one Text element's
 * height, and one extra page after them shows MorseCodePage. The page number lives in the
 * ManualPageIndex variable, and every page or language change redoes the layout and
 * lastCodePageIndex.
 */
using AC;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ManualPageFlipping : LateEnabledBehaviour
{
    public Variables ManualVariables;
    public TranslationTexts CodeTexts;

    public Text CodeTextElement;

    public GameObject MorseCodePage;

    private MenuElement buttonLeft;
    private MenuElement buttonRight;

    private GVar ManualPageIndexVariable
    {
        get  {  return ManualVariables.GetVariable("ManualPageIndex");  }
    }

    private int PageIndex { 
        get { return ManualPageIndexVariable.IntegerValue; } 
        set { ManualPageIndexVariable.IntegerValue = value; }
    }

    private int lastCodePageIndex;

    protected override void OnLateEnable()
    {
        buttonLeft = PlayerMenus.GetElementWithName("PagerPuzzle", "ManualPrevious");
        buttonRight = PlayerMenus.GetElementWithName("PagerPuzzle", "ManualNext");
        UpdateButtonsVisibility();
        ChangePage(0);
        KickStarter.eventManager.OnChangeLanguage += LanguageChanged;
    }

    protected override void OnLateDisable()
    {
        KickStarter.eventManager.OnChangeLanguage -= LanguageChanged;
    }

    private void LanguageChanged(int language)
    {
        UpdateCodesForPage();
    }

    private void UpdateCodesForPage()
    {
        float height = CodeTextElement.rectTransform.rect.size.y;

        float totalHeight = 0f;
        int startIndex = 0;

        lastCodePageIndex = 0;

        int i = 0;
        // Codes are stacked by preferred height, and a new page starts once the sum passes the box
        // height. For example, a box of 100 with codes of 40 each gives codes 0–1 on page 0 and
        // codes 2–3 on page 1. The loop stops just past the requested page, so lastCodePageIndex
        // counts only up to there, or counts all pages when the loop reaches the end.
        for (; i < CodeTexts.Translated.Count; i++)
        {
            TextGenerationSettings settings = this.CodeTextElement.GetGenerationSettings(this.CodeTextElement.rectTransform.rect.size);
            string single = CodeTexts.Translated[i].GetTranslatedText();
            float singleHeight = CodeTextElement.cachedTextGenerator.GetPreferredHeight(single, settings);

            totalHeight += singleHeight;
            if (totalHeight > height)
            {
                lastCodePageIndex++;
                if (lastCodePageIndex > PageIndex)
                {
                    break;
                }
                startIndex = i;
                totalHeight = singleHeight;
            }
        }

        CodeTextElement.text = string.Join('\n', CodeTexts.Translated.GetRange(startIndex, i - startIndex)
            .Select(x => x.GetTranslatedText()));
    }

    private void UpdateButtonsVisibility()
    {
        buttonLeft.IsVisible = PageIndex > 0;
        // True while PageIndex is at most lastCodePageIndex, so the last text page still offers a
        // step to the Morse page.
        buttonRight.IsVisible = PageIndex + 1 < lastCodePageIndex + 2;
        
    }

    public void NavigateLeft()
    {
        ChangePage(-1);
    }

    public void NavigateRight()
    {
        ChangePage(1);
    }

    private void ChangePage(int change)
    {
        PageIndex = Mathf.Clamp(PageIndex + change, 0, lastCodePageIndex + 1);
        UpdateCodesForPage();

        MorseCodePage.SetActive(lastCodePageIndex < PageIndex);
        UpdateButtonsVisibility();
    }
}
