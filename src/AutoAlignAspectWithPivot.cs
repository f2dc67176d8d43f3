/*
 * Snaps the RectTransform's anchors and pivot to the chosen corner every frame, edit mode
 * included, then places it Offset inward from that corner.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class AutoAlignAspectWithPivot : MonoBehaviour {
	public Align align;
	public Vector2 Offset;

	public enum Align {
		AlignDownLeft,
		AlignDownRight,
		AlignUpLeft,
		AlignUpRight,
	}

	RectTransform rect;

	readonly Dictionary<Align, Vector2> pivots = new Dictionary<Align, Vector2>() {
		{ Align.AlignDownLeft, new Vector2(0, 0) },
		{ Align.AlignDownRight, new Vector2(1, 0) },
		{ Align.AlignUpLeft, new Vector2(0, 1) },
		{ Align.AlignUpRight, new Vector2(1, 1) },
	};

	void Start()
	{
		rect = gameObject.GetComponent<RectTransform>();
		UpdateAspect();
	}

	public void Update()
	{
		UpdateAspect();
	}

	void UpdateAspect()
	{
		float x, y;
		// The dictionary lookup needs an enum value that is one of the four keys.
		rect.anchorMin = rect.anchorMax = rect.pivot =  pivots[align];
		x = AlignOffset(Offset.x, rect.pivot.x);
		y = AlignOffset(Offset.y, rect.pivot.y);
		rect.anchoredPosition = new Vector2(x, y);
	}

	/// <summary>
	/// Offset is negated on axes where the pivot is 1, so it points inward. For example,
	/// AlignUpRight with Offset (10, 5) gives pivot (1, 1) and anchoredPosition (-10, -5).
	/// </summary>
	float AlignOffset(float offset, float pivotValue)
	{
		return offset * (pivotValue > 0 ? -1 : 1);
	}
}
