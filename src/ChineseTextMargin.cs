/*
 * Moves the rect's pivot to suit the active language. For the language named Chinese in the speech
 * manager, the pivot sits below the rect's bottom edge, which shifts the rect up. For other
 * languages, it sits just above the bottom edge. The pivot is applied on enable, on every AC
 * language change and again on disable.
 */
using AC;
using UnityEngine;
using UnityEngine.UI;

public class ChineseTextMargin : MonoBehaviour
{
    RectTransform rect;

    public void OnEnable()
    {
        rect = GetComponent<RectTransform>();

        KickStarter.eventManager.OnChangeLanguage += EditRectPivot;

        EditRectPivot(Options.GetLanguage());

    }

    public void OnDisable()
    {
        if (KickStarter.eventManager)
        {
            KickStarter.eventManager.OnChangeLanguage -= EditRectPivot;
        }

        EditRectPivot(Options.GetLanguage());
    }

    void EditRectPivot(int language)
    {
        // The language index selects the name from the speech manager's language list.
        string currentLanguage = KickStarter.speechManager.languages[language];
        if (currentLanguage == "Chinese")
        {
            rect.pivot = new Vector2(0.5f, -0.1f);
        }
        else
        {
            rect.pivot = new Vector2(0.5f, 0.05f);
        }
    }
}
