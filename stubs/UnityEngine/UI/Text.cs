// Stand-in for Unity's UI Text, Font, TextGenerator, TextGenerationSettings and the text enums (engine stand-in; see README).
//
// The fixed text measure: no glyphs are rendered, so every visible character is fontSize wide and every line is
// fontSize × lineSpacing high (both times the settings' scaleFactor). Rich-text tags (<b>, <color=...>...) count
// for nothing. Lines break at '\n', and, within a width, before the word that would pass it (a word longer than
// the width is cut).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic }

    // A blank placeholder font: it has a name, and every character that is not a control character.
    public partial class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }

        public bool HasCharacter(char c) { return !char.IsControl(c); }
    }

    public partial struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public float scaleFactor;
        public TextAnchor textAnchor;
        public bool alignByGeometry;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public bool updateBounds;
        public Vector2 generationExtents;
        public Vector2 pivot;
        public bool generateOutOfBounds;
    }

    public partial struct UICharInfo
    {
        public Vector2 cursorPos;
        public float charWidth;
    }

    public partial struct UILineInfo
    {
        public int startCharIdx;
        public int height;
        public float topY;
    }

    // Lays text out with the fixed measure above, in pixels (rect units × scaleFactor) around the rect's pivot:
    // lines go down from the rect's top, moved by the alignment; cursorPos is a character's top-left.
    public sealed partial class TextGenerator
    {
        readonly List<UICharInfo> m_Chars = new List<UICharInfo>();
        readonly List<UILineInfo> m_Lines = new List<UILineInfo>();

        public TextGenerator() { }

        public IList<UICharInfo> characters { get { return m_Chars; } }
        public IList<UILineInfo> lines { get { return m_Lines; } }
        public int characterCount { get { return m_Chars.Count; } }
        public int lineCount { get { return m_Lines.Count; } }
        public Rect rectExtents { get; private set; }
        public int fontSizeUsedForBestFit { get; private set; }

        internal static string Visible(string text)
        {
            return Regex.Replace(text ?? "", "</?(b|i|size|color|material|quad)(=[^>]*)?>", "");
        }

        static float CharSize(TextGenerationSettings s) { return s.fontSize * (s.scaleFactor > 0f ? s.scaleFactor : 1f); }

        // Splits the visible text into lines, wrapping within the width when it is above 0.
        internal static List<string> Lines(string text, TextGenerationSettings s, float width)
        {
            var result = new List<string>();
            // width is in rect units, like the font size.
            int max = width > 0f && s.fontSize > 0 ? Math.Max(1, (int)(width / s.fontSize + 0.0001f)) : int.MaxValue;
            foreach (string para in Visible(text).Split('\n'))
            {
                string line = "";
                foreach (string word in para.Split(' '))
                {
                    string w = word;
                    string candidate = line.Length == 0 ? w : line + " " + w;
                    if (candidate.Length <= max)
                    {
                        line = candidate;
                        continue;
                    }
                    if (line.Length > 0)
                    {
                        result.Add(line);
                    }
                    while (w.Length > max)
                    {
                        result.Add(w.Substring(0, max));
                        w = w.Substring(max);
                    }
                    line = w;
                }
                result.Add(line);
            }
            return result;
        }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            int longest = 0;
            foreach (string line in Visible(str).Split('\n'))
            {
                longest = Math.Max(longest, line.Length);
            }
            return longest * CharSize(settings);
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            float spacing = settings.lineSpacing == 0f ? 1f : settings.lineSpacing;
            return Lines(str, settings, settings.generationExtents.x).Count * CharSize(settings) * spacing;
        }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            m_Chars.Clear();
            m_Lines.Clear();
            float size = CharSize(settings);
            float spacing = settings.lineSpacing == 0f ? 1f : settings.lineSpacing;
            Vector2 ext = settings.generationExtents * (settings.scaleFactor > 0f ? settings.scaleFactor : 1f);
            float left = -settings.pivot.x * ext.x;
            float top = (1f - settings.pivot.y) * ext.y;
            int anchor = (int)settings.textAnchor;
            List<string> lines = Lines(str, settings, settings.generationExtents.x);
            float blockHeight = lines.Count * size * spacing;
            float yOffset = anchor >= 6 ? ext.y - blockHeight : anchor >= 3 ? (ext.y - blockHeight) / 2f : 0f;
            for (int l = 0; l < lines.Count; l++)
            {
                float lineWidth = lines[l].Length * size;
                float xOffset = anchor % 3 == 2 ? ext.x - lineWidth : anchor % 3 == 1 ? (ext.x - lineWidth) / 2f : 0f;
                float y = top - yOffset - l * size * spacing;
                m_Lines.Add(new UILineInfo { startCharIdx = m_Chars.Count, height = (int)(size * spacing), topY = y });
                for (int c = 0; c <= lines[l].Length; c++)
                {
                    if (c == lines[l].Length && l < lines.Count - 1)
                    {
                        // The break between two lines is one character too.
                        m_Chars.Add(new UICharInfo { cursorPos = new Vector2(left + xOffset + c * size, y), charWidth = 0f });
                        break;
                    }
                    if (c < lines[l].Length)
                    {
                        m_Chars.Add(new UICharInfo { cursorPos = new Vector2(left + xOffset + c * size, y), charWidth = size });
                    }
                }
            }
            float maxWidth = 0f;
            foreach (string line in lines)
            {
                maxWidth = Math.Max(maxWidth, line.Length * size);
            }
            rectExtents = new Rect(left, top - blockHeight, maxWidth, blockHeight);
            // Best fit is never applied: this is always the requested font size, even with
            // resizeTextForBestFit set, whereas Unity reports the size it chose to fit the
            // extents.
            fontSizeUsedForBestFit = settings.fontSize;
            // Generation cannot fail in this stub, so the result is always true.
            return true;
        }

        /// <summary>
        /// The context object is ignored and nothing is logged; Unity's version logs generation
        /// errors and warnings against that object.
        /// </summary>
        public bool PopulateWithErrors(string str, TextGenerationSettings settings, GameObject context) { return Populate(str, settings); }
    }
}

namespace UnityEngine.UI
{
    // Holds its text and style; its preferred size and mesh come from the fixed measure described at the top of this file.
    public partial class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] float m_LineSpacing = 1f;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        TextGenerator m_TextCache;
        TextGenerator m_TextCacheForLayout;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text != value)
                {
                    m_Text = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        public Font font { get { return m_Font; } set { if (m_Font != value) { m_Font = value; SetAllDirty(); } } }
        public int fontSize { get { return m_FontSize; } set { if (m_FontSize != value) { m_FontSize = value; SetAllDirty(); } } }
        public float lineSpacing { get { return m_LineSpacing; } set { if (m_LineSpacing != value) { m_LineSpacing = value; SetAllDirty(); } } }
        public TextAnchor alignment { get { return m_Alignment; } set { if (m_Alignment != value) { m_Alignment = value; SetAllDirty(); } } }
        /// <summary>
        /// Setting any of these four properties marks nothing dirty in this stub, unlike Unity,
        /// whose setters mark the text's vertices (and, for best fit, its layout) for a rebuild.
        /// </summary>
        public bool alignByGeometry { get; set; }
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;

        public TextGenerator cachedTextGenerator { get { return m_TextCache ?? (m_TextCache = new TextGenerator()); } }
        public TextGenerator cachedTextGeneratorForLayout { get { return m_TextCacheForLayout ?? (m_TextCacheForLayout = new TextGenerator()); } }

        // Canvas pixels per layout unit: the canvas's scale factor (1 with no canvas).
        public float pixelsPerUnit
        {
            get
            {
                Canvas c = canvas;
                return c == null ? 1f : c.scaleFactor;
            }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings
            {
                generationExtents = extents,
                font = m_Font,
                fontSize = m_FontSize,
                lineSpacing = m_LineSpacing,
                textAnchor = m_Alignment,
                alignByGeometry = alignByGeometry,
                resizeTextForBestFit = resizeTextForBestFit,
                resizeTextMinSize = resizeTextMinSize,
                resizeTextMaxSize = resizeTextMaxSize,
                color = color,
                scaleFactor = pixelsPerUnit,
                pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f),
                updateBounds = false,
                generateOutOfBounds = true
            };
        }

        // One quad per visible character, at its place in the layout.
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            // A null font still gives one quad per character here, whereas Unity's Text draws
            // nothing when it has no font.
            toFill.Clear();
            Rect r = rectTransform.rect;
            TextGenerationSettings s = GetGenerationSettings(r.size);
            cachedTextGenerator.Populate(m_Text, s);
            float unit = 1f / pixelsPerUnit;
            Color c = color;
            foreach (UICharInfo ch in cachedTextGenerator.characters)
            {
                if (ch.charWidth <= 0f)
                {
                    continue;
                }
                Vector2 p = ch.cursorPos * unit;
                float size = ch.charWidth * unit;
                int start = toFill.currentVertCount;
                toFill.AddVert(new Vector3(p.x, p.y - size), c, new Vector2(0f, 0f));
                toFill.AddVert(new Vector3(p.x, p.y), c, new Vector2(0f, 1f));
                toFill.AddVert(new Vector3(p.x + size, p.y), c, new Vector2(1f, 1f));
                toFill.AddVert(new Vector3(p.x + size, p.y - size), c, new Vector2(1f, 0f));
                toFill.AddTriangle(start, start + 1, start + 2);
                toFill.AddTriangle(start + 2, start + 3, start);
            }
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }

        public virtual float preferredWidth
        {
            get { return cachedTextGeneratorForLayout.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero)) / pixelsPerUnit; }
        }

        public virtual float preferredHeight
        {
            get { return cachedTextGeneratorForLayout.GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(rectTransform.rect.size.x, 0f))) / pixelsPerUnit; }
        }
    }
}
