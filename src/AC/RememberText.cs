/*
 * Persists the text, line ID and colour of one menu element, which may be a label or a button.
 * SaveData and LoadData look the element up by MenuName and LabelName each time and handle the two
 * types separately. Any other element type logs a warning and is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AC
{
    [RequireComponent(typeof(Text))]
    [AddComponentMenu("Adventure Creator/Save system/Remember Text")]
    public class RememberText : Remember
    {
        /// <summary>
        /// Together the two names select the element through PlayerMenus.GetElementWithName at both
        /// save and load time.
        /// </summary>
        public string MenuName;
        public string LabelName;

        public override string SaveData()
        {
            TextData textData = new TextData();
            textData.objectID = constantID;
            textData.savePrevented = savePrevented;

            var element = PlayerMenus.GetElementWithName(MenuName, LabelName);
            switch (element)
            {
                case MenuLabel label:
                {
                    textData.text = label.label;
                    textData.lineID = label.lineID;
                    // Colour is saved only when a UI Text exists; otherwise TextData keeps its
                    // opaque white default, and that is what loading applies.
                    if (label.uiText != null)
                    {
                        SaveColor(label.uiText.color, textData);
                    }
                    break;
                }
                case MenuButton button:
                {
                    textData.text = button.label;
                    textData.lineID = button.lineID;
                    if (button.uiText != null)
                    {
                        // Buttons save TextColor rather than uiText.color.
                        SaveColor(button.TextColor, textData);                        
                    }
                    break;
                }
                default:
                {
                    // The record is still written, with default text and colour.
                    Debug.LogWarning("Unable to save rememberable text for " + gameObject.name);
                    break;
                }
            }

            return Serializer.SaveScriptData<TextData>(textData);
        }

        private void SaveColor(Color color, TextData textData)
        {
            textData.r = color.r;
            textData.g = color.g;
            textData.b = color.b;
            textData.a = color.a;
        }

        public override void LoadData(string stringData)
        {
            TextData data = Serializer.LoadScriptData<TextData>(stringData);
            if (data == null)
            {
                return;
            }

            SavePrevented = data.savePrevented;
            if (savePrevented)
            {
                return;
            }

            var element = PlayerMenus.GetElementWithName(MenuName, LabelName);
            switch (element)
            {
                case MenuLabel label:
                {
                    label.label = data.text;
                    label.lineID = data.lineID;
                    // Text and colour are set before UpdateLabelText(0) refreshes the label.
                    label.color = new Color(data.r, data.g, data.b, data.a);
                    label.UpdateLabelText(0);
                    break;
                }
                case MenuButton button:
                {
                    button.label = data.text;
                    button.lineID = data.lineID;
                    button.SetColor(new Color(data.r, data.g, data.b, data.a));
                    // Refreshes the button in the current language after its fields change.
                    button.PreDisplay(0, Options.GetLanguage(), false);
                    break;
                }
                default:
                {
                    Debug.LogWarning("Unable to load rememberable text for " + gameObject.name);
                    break;
                }
            }
        }
    }
}
