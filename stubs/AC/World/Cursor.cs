// Stand-in for Adventure Creator's cursor: PlayerCursor, CursorManager, CursorIconBase and CursorIcon (AC stand-in; see README).
using UnityEngine;

namespace AC
{
    // An icon (cursor or portrait): a texture, possibly cut into animation frames. The stand-in makes no sprites from it, so none are cached.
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
        }

        public void ClearSprites() { }
        public void ClearCache() { }
    }

    [System.Serializable]
    public partial class CursorIcon : CursorIconBase { }

    public partial class CursorManager : ScriptableObject
    {
        public string hotspotPrefix1 = "Use";
        public string hotspotPrefix2 = "on";
        public string hotspotPrefix3 = "Give";
        public string hotspotPrefix4 = "to";
    }

    // The drawn cursor: how often it was drawn. No override icon is ever set, so resetting one leaves it as it is.
    public partial class PlayerCursor : MonoBehaviour
    {
        public int DrawCount { get; private set; }

        public void ResetCursorOverride() { }

        public void DrawCursor()
        {
            DrawCount++;
        }
    }
}
