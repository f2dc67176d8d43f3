/*
 * Copies the chosen dimensions of the parent rect, or of ParentOverride, each OnGUI call. If an
 * active LayoutElement is present, they go into its preferred size so the parent layout applies
 * them; otherwise they are written straight to sizeDelta.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Make a rect the same size as its parent.
/// 
/// Useful for background panels and eye candy.
/// </summary>
[ExecuteInEditMode]
public class CopyParentSize : MonoBehaviour {

	public bool CopyWidth;
	public bool CopyHeight;
	public RectTransform ParentOverride;

	RectTransform parentRect;
	RectTransform thisRect;
	LayoutElement layoutElement;

	/// <summary>
	/// Without an override, the transform's parent must exist and carry a RectTransform.
	/// </summary>
	void Start()
	{
		if(ParentOverride != null)
		{
			parentRect = ParentOverride;
		}
		else {
			parentRect = transform.parent.GetComponent<RectTransform>();
		}
		thisRect = transform.GetComponent<RectTransform>();
		layoutElement = GetComponent<LayoutElement>();
	}

	void OnGUI()
	{
		// A LayoutElement set to ignoreLayout has no effect, so the size goes to sizeDelta
		// instead.
		if (layoutElement != null && !layoutElement.ignoreLayout)
		{
			CopyToLayoutElement();
		}
		else {
			CopyToSizeDelta();
		}
	}

	void CopyToLayoutElement()
	{
		if (CopyWidth)
		{
			layoutElement.preferredWidth = parentRect.rect.width;
		}
		if (CopyHeight)
		{
			layoutElement.preferredHeight = parentRect.rect.height;
		}
	}

	void CopyToSizeDelta()
	{
		// Axes that are not copied keep their current sizeDelta.
		var newWidth = thisRect.sizeDelta.x;
		var newHeight = thisRect.sizeDelta.y;
		if (CopyWidth)
		{
			newWidth = parentRect.rect.width;
		}
		if (CopyHeight)
		{
			newHeight = parentRect.rect.height;
		}
		thisRect.sizeDelta = new Vector2(newWidth, newHeight);
	}
}
