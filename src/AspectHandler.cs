/*
 * Moves a UI element sideways by XOffset while the camera aspect ratio is below AspectThreshold,
 * and back to x 0 otherwise, keeping its y. It listens for aspect changes only while enabled.
 */
using UnityEngine;

public class AspectHandler : MonoBehaviour {
    //Variables
    public RectTransform rectTransform;
    public float AspectThreshold;
    public float XOffset;

    //Methods
    public void OnAspectChanged()
    {
        if (AC.CustomCamera2D.GetAspectRatio() < AspectThreshold) {
            rectTransform.anchoredPosition = new Vector2(XOffset, rectTransform.anchoredPosition.y);
        } else {
            rectTransform.anchoredPosition = new Vector2(0f, rectTransform.anchoredPosition.y);
        }
        rectTransform.ForceUpdateRectTransforms();
    }

    void OnEnable() {
        AC.CustomCamera2D.OnAspectChanged += OnAspectChanged;
        // Applied once right away, so the position is correct before any aspect change fires.
        OnAspectChanged();
    }
    
    void OnDisable() {
        AC.CustomCamera2D.OnAspectChanged -= OnAspectChanged;
    }
}
