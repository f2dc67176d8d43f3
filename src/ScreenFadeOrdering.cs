/*
 * Sets sorting layers every frame. The cursor canvas goes on "UI" while the fade image is visible
 * and the game isn't paused, and on "Cursor" otherwise. The fade canvas goes on "Cursor" when the
 * static ShouldFadeBeOnTop flag is set, else on "UI".
 */
using AC;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ScreenFadeOrdering : MonoBehaviour
{
    public static bool ShouldFadeBeOnTop = false;
    
    private Image image;
    private Canvas fadeCanvas;
    
    private void Start()
    {
        image = GetComponent<Image>();
        fadeCanvas = GetComponentInParent<Canvas>();
        // Applies the layers at once instead of waiting for the first frame.
        Update();
    }
    
    private void Update()
    {
        // The small threshold treats a nearly transparent fade as hidden.
        var isFadeVisible = image.color.a > 0.0001f;
        var cursorLayer = "Cursor";
        if (isFadeVisible && KickStarter.stateHandler.gameState != GameState.Paused)
            cursorLayer = "UI";
        UnityUICursor.SetCanvasLayer(cursorLayer);
        
        var fadeLayer = "UI";
        if (ShouldFadeBeOnTop)
            fadeLayer = "Cursor";
        SetCanvasLayer(fadeLayer);
    }

    private void SetCanvasLayer(string fadeLayerName)
    {
        // Writes only when the name differs, so steady frames change nothing.
        if (fadeCanvas.sortingLayerName != fadeLayerName)
            fadeCanvas.sortingLayerID = SortingLayer.NameToID(fadeLayerName);
    }
}
