/*
 * Shows on this object's Image the sprite of the current language from Translations, when it has
 * one, and again whenever the language changes or new translations are given.
 */
using System.Linq;
using AC;
using UnityEngine;
using UnityEngine.UI;

public class TranslatedImage : MonoBehaviour
{
	[SerializeField]
	private TranslationImages translations = new TranslationImages();

	public TranslationImages Translations
	{
		get { return translations; }
		set
		{
			translations = value;
			UpdateImage();
		}
	}

	public void Load(string[] languages, Sprite[] images)
	{
		Translations = new TranslationImages { Languages = languages.ToList(), Images = images.ToList() };
	}

	private void OnEnable()
	{
		KickStarter.eventManager.OnChangeLanguage += OnChangeLanguage;
		UpdateImage();
	}

	private void OnDisable()
	{
		if (KickStarter.eventManager)
		{
			KickStarter.eventManager.OnChangeLanguage -= OnChangeLanguage;
		}
	}

	private void OnChangeLanguage(int language)
	{
		UpdateImage();
	}

	private void UpdateImage()
	{
		Image image = GetComponent<Image>();
		if (image == null || translations == null)
		{
			return;
		}
		string language = Options.GetLanguageName();
		Sprite sprite = translations.GetDictionaryData().FirstOrDefault(x => x.Key == language).Value;
		if (sprite != null)
		{
			image.sprite = sprite;
		}
	}
}
