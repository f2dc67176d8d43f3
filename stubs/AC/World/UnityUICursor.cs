// Stand-in for Adventure Creator's UnityUICursor: the cursor drawn as a UI image on its own canvas, following the mouse (AC stand-in; see README).
using UnityEngine;

namespace AC
{
    public partial class UnityUICursor : MonoBehaviour
    {
        public Canvas canvas;
        public RectTransform cursorRect;
        static UnityUICursor instance;

        void Awake() { instance = this; }

        void Update()
        {
            if (cursorRect != null) cursorRect.position = KickStarter.playerInput.GetMousePosition();
        }

        public static RectTransform GetCursorRect() { return instance != null ? instance.cursorRect : null; }

        public static void SetCanvasLayer(string layerName)
        {
            if (instance != null && instance.canvas != null) instance.canvas.sortingLayerName = layerName;
        }
    }
}
