/*
 * Saves the name of a character's portrait texture and, on load, puts that texture back through
 * AssetLoader. The icon's sprites and cache are cleared after the swap.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AC
{
    [AddComponentMenu("Adventure Creator/Save system/Remember Portrait")]
    [RequireComponent (typeof (Char))]
    public class RememberPortrait : Remember
    {
        public override string SaveData()
        {
            PortraitData portraitData = new PortraitData();
            portraitData.objectID = constantID;
            portraitData.savePrevented = savePrevented;

            // Finds the Char through this object's ConstantID value; the null-conditional leaves
            // texture null when there is no portrait icon.
            var texture = ConstantID.GetComponent<Char>(GetComponent<ConstantID>().constantID).portraitIcon?.texture;
            if (texture != null)
            {
                portraitData.PortraitImageName = texture.name;
            }
            return Serializer.SaveScriptData<PortraitData>(portraitData);
        }

        public override void LoadData(string stringData, bool restoringSaveFile)
        {
            PortraitData data = Serializer.LoadScriptData<PortraitData>(stringData);
            if (data == null)
            {
                return;
            }

            SavePrevented = data.savePrevented;
            if (savePrevented)
            {
                return;
            }

            var c = GetComponent<Char>();
            // With no saved name, the current portrait is left untouched.
            if (data.PortraitImageName != null)
            {
                c.portraitIcon.texture = AssetLoader.RetrieveTextures(data.PortraitImageName);
                // Sprites and cache are cleared only after the new texture has been assigned.
                c.portraitIcon.ClearSprites();
                c.portraitIcon.ClearCache();
            }
        }
    }
}
