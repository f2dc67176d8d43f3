/*
 * Sizes and places this RectTransform as a bar behind the currently selected Text, as wide as the
 * rendered text plus a one-pixel gap and as tall as it was at Start. It collapses to zero size
 * when nothing is selected or the game is paused, and keeps its last size when the selection has
 * no Text. The work is done in LateUpdate, after the frame's Update calls may have changed the
 * selection.
 */
using UnityEngine;
using UnityEngine.UI;
using AC;

public class SizeImageToSelectedTextWidth : MonoBehaviour
{
    private Text targetText;
    private RectTransform rect;
    private Vector3 offset;
    private float height;

    // Start is called before the first frame update
    void Start()
    {
        rect = GetComponent<RectTransform>();
        offset = rect.anchoredPosition;
        height = rect.sizeDelta.y;
    }

    void LateUpdate()
    {
        GameObject selected = KickStarter.playerMenus.EventSystem.currentSelectedGameObject;
        if(selected == null || KickStarter.stateHandler.gameState == GameState.Paused) {
            targetText = null;
            rect.sizeDelta = Vector2.zero;
            return;
        }
        if(targetText == null || targetText.gameObject != selected) {
            targetText = selected.GetComponent<Text>();
        }
        if(targetText == null) {
            return;
        }
        Vector2 buttonSize = targetText.rectTransform.sizeDelta;
        int gap = 1;
        // The position starts from the text's centre, shifted by the starting anchored offset and
        // left by half the text width plus the gap, all scaled by Utility.PixelSize; for a 40-wide
        // text with zero offset, that is 21 × PixelSize to the left.
        rect.position = targetText.rectTransform.position + Utility.PixelSize * (offset - new Vector3(buttonSize.x/2 + gap, 0));
        Vector2 size = Utility.GetTextSize(targetText);
        rect.sizeDelta = new Vector2(size.x + gap, height);
    }
}
