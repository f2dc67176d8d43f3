/*
 * A grid layout that resizes its cells each Update. Along SpaceDirection a cell is as large as the
 * largest child's preferred size, and across it the cell takes the group's sizeDelta.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Timeline;

[AddComponentMenu("Layout/Evenly Space Children Group")]
public class EvenlySpaceChildrenGroup : GridLayoutGroup
{
	public enum SpacingAxis
	{
		Horizontal,
		Vertical,
	}

	public SpacingAxis SpaceDirection;

	private void Update()
	{
		cellSize = new Vector2(GetWidth(), GetHeight());
	}

	/// <summary>
	/// The trailing return only handles values outside the enum.
	/// </summary>
	private float GetWidth()
	{
		switch (SpaceDirection)
		{
			case SpacingAxis.Horizontal:
				return CalculateLargestChildSize(LayoutUtility.GetPreferredWidth);
			case SpacingAxis.Vertical:
				return rectTransform.sizeDelta.x;
		}
		return rectTransform.sizeDelta.x;
	}

	private float GetHeight()
	{
		switch (SpaceDirection)
		{
			case SpacingAxis.Horizontal:
				return  rectTransform.sizeDelta.y;
			case SpacingAxis.Vertical:
				return CalculateLargestChildSize(LayoutUtility.GetPreferredHeight);
		}
		return rectTransform.sizeDelta.y;
	}

	/// <summary>
	/// Starts at 0, so with no children the result is 0. Children with preferred sizes 40, 75 and
	/// 60 give 75.
	/// </summary>
	public float CalculateLargestChildSize(Func<RectTransform, float> getSize)
	{
		var maxPreferredSize = 0f;
		for (int child = 0; child < rectTransform.childCount; ++child)
		{
			// Every child is expected to be a RectTransform.
			RectTransform childRect = rectTransform.GetChild(child) as RectTransform;
			float childPreferredSize = getSize(childRect);
			maxPreferredSize = Mathf.Max(maxPreferredSize, childPreferredSize);
		}
		return maxPreferredSize;
	}
}
