/*
 * Saves the name of a UI Image's sprite and, on load, fetches a sprite of that name from
 * AssetLoader. Records whose save is prevented are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AC
{
    [AddComponentMenu("Adventure Creator/Save system/Remember Image")]
    [RequireComponent (typeof (Image))]
    public class RememberImage : Remember
    {
        public override string SaveData()
        {
            ImageData imageData = new ImageData();
            imageData.objectID = constantID;
            imageData.savePrevented = savePrevented;

            var image = GetComponent<Image>();
            // With no sprite, ImageName stays null.
            if (image.sprite != null)
            {
                imageData.ImageName = image.sprite.name;
            }
            return Serializer.SaveScriptData<ImageData>(imageData);
        }

        public override void LoadData(string stringData, bool restoringSaveFile)
        {
            ImageData data = Serializer.LoadScriptData<ImageData>(stringData);
            if (data == null)
            {
                return;
            }
            SavePrevented = data.savePrevented;
            if (savePrevented)
            {
                return;
            }

            Image image = GetComponent<Image>();
            // A null name clears the image's sprite rather than keeping the current one.
            image.sprite = (data.ImageName != null) ? AssetLoader.RetrieveSprites(data.ImageName) : null;
        }
    }
}
