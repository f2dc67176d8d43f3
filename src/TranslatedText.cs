/*
 * A text translated through Adventure Creator's speech manager by its line ID. OptionalKey names
 * the text for lookups (TranslationTexts.GetTranslation) and is also shown, translated by the same
 * line, where a key is displayed.
 */
using AC;

[System.Serializable]
public class TranslatedText
{
	public string OptionalKey = "";
	public string Text = "";
	public int LineID = -1;

	public string GetTranslatedText()
	{
		return KickStarter.runtimeLanguages.GetTranslation(Text, LineID);
	}

	public string GetTranslatedKey()
	{
		return KickStarter.runtimeLanguages.GetTranslation(OptionalKey, LineID);
	}
}
