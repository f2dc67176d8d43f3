/*
 * A list of translated texts on an object, looked up by index or by key. Keyword lists map texts
 * to keys: GetKeys gives the keys of the texts that match what the player typed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TranslationTexts : MonoBehaviour
{
	public List<TranslatedText> Translated = new List<TranslatedText>();

	/// <summary>The text with that key, or null.</summary>
	public TranslatedText GetTranslation(string key)
	{
		return Translated.Find(x => x.OptionalKey == key);
	}

	/// <summary>The keys, in order and once each, of texts whose translation equals the given text, ignoring case and outer spaces.</summary>
	public List<string> GetKeys(string text)
	{
		string search = text.Trim();
		return Translated.Where(x => string.Equals(x.GetTranslatedText().Trim(), search, StringComparison.OrdinalIgnoreCase)).Select(x => x.OptionalKey).Distinct().ToList();
	}
}
