/*
 * Keeps a speech layout's pivot and child alignment matched to the alignment of the Text beneath
 * it, so the bubble grows away from its anchored edge. OnEnable caches the components and applies
 * the match once, and OnGUI applies it again on every GUI event, in edit mode as well.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class NonBlockingSpeechAlignment : MonoBehaviour
{
    Text text;
    RectTransform rect;
    LayoutGroup layoutGroup;
    /// <summary>
    /// Maps each text anchor to the pivot on the same edge; for example, UpperLeft gives (0, 1), so
    /// the rect stays pinned at its top-left corner.
    /// </summary>
    Dictionary<TextAnchor, Vector2> alignmentPivots = new Dictionary<TextAnchor, Vector2>
    {
        { TextAnchor.UpperCenter, new Vector2(0.5f, 1) },
        { TextAnchor.UpperLeft, new Vector2(0, 1) },
        { TextAnchor.UpperRight, new Vector2(1, 1) },

        { TextAnchor.MiddleLeft, new Vector2(0, 0.5f) },
        { TextAnchor.MiddleCenter, new Vector2(0.5f, 0.5f) },
        { TextAnchor.MiddleRight, new Vector2(1, 0.5f) },

        { TextAnchor.LowerLeft, new Vector2(0, 0) },
        { TextAnchor.LowerCenter, new Vector2(0.5f, 0) },
        { TextAnchor.LowerRight, new Vector2(1, 0) },
    };

    void OnEnable()
    {
        rect = GetComponent<RectTransform>();
        text = GetComponentInChildren<Text>();
        layoutGroup = GetComponent<LayoutGroup>();

        OnGUI();
    }

    void OnGUI()
    {
        // Bottom-centre is the fallback pivot when the text's alignment has no entry in the table.
        Vector2 pivot = new Vector2(0.5f, 0);

        if (alignmentPivots.TryGetValue(text.alignment, out var newAlignment))
        {
            pivot = newAlignment;
        }

        rect.pivot = pivot;
        // The local position is reset after the pivot changes so the rect sits at its parent's
        // origin.
        rect.localPosition = Vector2.zero;

        layoutGroup.childAlignment = text.alignment;
    }
}
