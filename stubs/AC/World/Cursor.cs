// Stand-in for Adventure Creator's cursor: PlayerCursor, CursorManager, CursorIconBase and CursorIcon (AC stand-in; see README).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AC
{
    // An icon (cursor or portrait): a texture, possibly cut into animation frames, with the sprites made from it cached.
    [System.Serializable]
    public partial class CursorIconBase
    {
        public Texture texture;
        public bool isAnimated;
        public int numFrames = 1;
        public int numRows = 1;
        public int numCols = 1;
        public float size = 0.04f;
        public Vector2 clickOffset;
        readonly Dictionary<int, Sprite> sprites = new Dictionary<int, Sprite>();

        public void Copy(CursorIconBase other)
        {
            if (other == null) return;
            texture = other.texture;
            isAnimated = other.isAnimated;
            numFrames = other.numFrames;
            numRows = other.numRows;
            numCols = other.numCols;
            size = other.size;
            clickOffset = other.clickOffset;
            ClearSprites();
        }

        // The sprite of a frame (frame 0 for a still icon), made once from the texture.
        public Sprite GetSprite(int frame = 0)
        {
            Texture2D tex = texture as Texture2D;
            if (tex == null) return null;
            frame = isAnimated ? Mathf.Clamp(frame, 0, Mathf.Max(1, numFrames) - 1) : 0;
            if (!sprites.TryGetValue(frame, out Sprite sprite) || sprite == null)
            {
                int cols = isAnimated ? Mathf.Max(1, numCols) : 1, rows = isAnimated ? Mathf.Max(1, numRows) : 1;
                float w = (float)tex.width / cols, h = (float)tex.height / rows;
                Rect rect = new Rect((frame % cols) * w, (rows - 1 - frame / cols) * h, w, h);
                sprite = Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f));
                sprites[frame] = sprite;
            }
            return sprite;
        }

        public void ClearSprites() { sprites.Clear(); }
        public void ClearCache() { sprites.Clear(); }
    }

    [System.Serializable]
    public partial class CursorIcon : CursorIconBase
    {
        public int id;
        public string label = "";
        public int lineID = -1;

        public CursorIcon() { }
        public CursorIcon(int id, string label = "") { this.id = id; this.label = label; }
    }

    public partial class CursorManager : ScriptableObject
    {
        public List<CursorIcon> cursorIcons = new List<CursorIcon>();
        public string hotspotPrefix1 = "Use";
        public string hotspotPrefix2 = "on";
        public string hotspotPrefix3 = "Give";
        public string hotspotPrefix4 = "to";

        public CursorIcon GetCursorIconFromID(int id) { return cursorIcons.FirstOrDefault(c => c.id == id); }
    }

    // The drawn cursor: its override icon, if any, and how often it was drawn.
    public partial class PlayerCursor : MonoBehaviour
    {
        CursorIconBase overrideIcon;

        public CursorIconBase OverrideIcon { get { return overrideIcon; } }
        public int DrawCount { get; private set; }

        public void SetCursorOverride(CursorIconBase icon) { overrideIcon = icon; }
        public void ResetCursorOverride() { overrideIcon = null; }

        public void DrawCursor()
        {
            DrawCount++;
        }
    }
}
