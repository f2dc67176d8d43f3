// Stand-in for Unity's GUI, GUISkin and GUIStyle: styles hold what is set (engine stand-in; see README).
namespace UnityEngine
{
    public partial class GUIStyle
    {
        public GUIStyle() { }

        /// <summary>
        /// Copies only these four settings; Unity's copy constructor copies every setting of the
        /// style.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            if (other != null)
            {
                fontStyle = other.fontStyle;
                alignment = other.alignment;
                wordWrap = other.wordWrap;
                fontSize = other.fontSize;
            }
        }

        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public int fontSize { get; set; }
    }

    public partial class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    public static partial class GUI
    {
        static GUISkin current;

        public static GUISkin skin { get { return current ?? (current = new GUISkin { name = "GameSkin" }); } set { current = value; } }
    }
}
