/*
 * One translated text on an object.
 */
using UnityEngine;

public class SingleTranslationText : MonoBehaviour
{
	public TranslatedText Translated = new TranslatedText();

	public string GetTranslatedText()
	{
		return Translated.GetTranslatedText();
	}
}
