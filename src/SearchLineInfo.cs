/*
 * Holds one result row: SetLineInfo stores the translated-text entry and displays its translated
 * string, and Key reads that entry's key back.
 */
using UnityEngine;
using UnityEngine.UI;

public class SearchLineInfo : MonoBehaviour
{
    public Text Text;
    TranslatedText translatedText;

    /// <summary>
    /// Throws a null reference if it is read before SetLineInfo has run.
    /// </summary>
    public string Key => translatedText.OptionalKey;

    public void SetLineInfo(TranslatedText translatedText)
    {
        this.translatedText = translatedText;
        Text.text = translatedText.GetTranslatedKey();
    }
}
