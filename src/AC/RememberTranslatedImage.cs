/*
 * Saves a TranslatedImage's language-to-sprite pairs as two parallel string arrays: language keys
 * and sprite names. Loading turns each name back into a sprite with AssetLoader.RetrieveSprites
 * and passes both arrays, in the same order, to TranslatedImage.Load.
 */
using UnityEngine;
using System.Linq;

namespace AC
{

    [AddComponentMenu("Adventure Creator/Save system/Remember Translated Image")]
    [RequireComponent(typeof(TranslatedImage))]
    public class RememberTranslatedImage : Remember
    {
        public override string SaveData()
        {
            TranslatedImageData data = new TranslatedImageData();

            // Only store data for pairs with an actual sprite
            var translations = GetComponent<TranslatedImage>().Translations.GetDictionaryData().Where(x => x.Value != null).ToList();
            data.objectID = constantID;
            data.savePrevented = savePrevented;
            data.Save(translations);

            return Serializer.SaveScriptData<TranslatedImageData>(data);
        }


        public override void LoadData(string stringData, bool restoringSaveFile)
        {
            TranslatedImageData data = Serializer.LoadScriptData<TranslatedImageData>(stringData);

            if (data == null) return;

            SavePrevented = data.savePrevented;
            // SavePrevented is still restored before this return; only the image data is skipped.
            if (savePrevented) return;

            // Sprites are looked up by the saved names, keeping the same index order as Languages.
            GetComponent<TranslatedImage>().Load(data.Languages, data.Images.Select(AssetLoader.RetrieveSprites).ToArray());
        }
    }

    [System.Serializable]
    public class TranslatedImageData : RememberData
    {
        public string[] Languages;
        public string[] Images;

        /// <summary>
        /// Index i in Languages and Images always describes the same pair.
        /// </summary>
        public void Save(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, Sprite>> translations)
        {
            var size = translations.Count;

            Languages = new string[size];
            Images = new string[size];

            for (var i = 0; i < size; i++)
            {
                var translation = translations[i];

                Languages[i] = translation.Key;
                Images[i] = translation.Value.name;
            }
        }
    }
}
