/*
 * A sprite per language name; a language without one has a null sprite.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class TranslationImages
{
	public List<string> Languages = new List<string>();
	public List<Sprite> Images = new List<Sprite>();

	public List<KeyValuePair<string, Sprite>> GetDictionaryData()
	{
		return Languages.Select((language, i) => new KeyValuePair<string, Sprite>(language, i < Images.Count ? Images[i] : null)).ToList();
	}
}
