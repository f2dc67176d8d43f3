/*
 * Tiles a RawImage's texture vertically by setting the UV rect height to the rect's height
 * measured in texture pixels. The value is recomputed on each Layout GUI event, in edit mode too.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LoopImage : MonoBehaviour
{
    RawImage image;
    RectTransform rect;

    public void Start()
    {
        image = GetComponent<RawImage>();
        rect = GetComponent<RectTransform>();
    }

    public void OnGUI()
    {
        if (Event.current.type != EventType.Layout)
        {
            return;
        }

        Vector3 newScale = RectTransformUtility.CalculateRelativeRectTransformBounds(rect).size;
        var newRect = new Rect(image.uvRect);
        // A 512-unit-high rect over a 256-pixel-high texture gives a height of 2, so the texture
        // repeats twice if it wraps.
        newRect.height = newScale.y / image.texture.height;
        image.uvRect = newRect;
    }
}
