/*
 * Label styles derived from the current GUI skin.
 */
using UnityEngine;

namespace AC
{
    public class TelvoraGUIStyles
    {
        /// <summary>
        /// Each read copies GUI.skin.label into a new GUIStyle, so edits to one returned style
        /// don't reach later reads; Bold is right-aligned.
        /// </summary>
        public static GUIStyle ItalicRight => new GUIStyle(GUI.skin.label) { fontStyle = FontStyle.Italic, alignment = TextAnchor.MiddleRight, wordWrap = true };
        public static GUIStyle ItalicLeft => new GUIStyle(GUI.skin.label) { fontStyle = FontStyle.Italic, alignment = TextAnchor.MiddleLeft, wordWrap = true };
        public static GUIStyle Bold => new GUIStyle(GUI.skin.label) { fontStyle = FontStyle.Bold, alignment = TextAnchor.MiddleRight, wordWrap = true };
    }
}
