/*
 * Shows, hides and tints an arrow image beside a text, bobbing it sideways while it is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectionArrowPlacement : MonoBehaviour
{
	public Image RightArrow;

	public float AnimSpeed;

	public int OffsetFromText;

	private float startTime;

	public void Show()
	{
		RightArrow.gameObject.SetActive(true);
		RightArrow.rectTransform.anchoredPosition = new Vector3(-OffsetFromText, 1f);
		startTime = Time.time;
	}

	public void Hide()
	{
		RightArrow.gameObject.SetActive(false);
	}

	public void SetColor(Color color)
	{
		RightArrow.color = color;
	}

	public void Update()
	{
		if (RightArrow.gameObject.activeSelf)
		{
			float f = (Time.time - startTime) * AnimSpeed;
			// The cosine swings x one unit to either side of -OffsetFromText; at f = 0 it sits one
			// unit to the right.
			RightArrow.rectTransform.anchoredPosition = new Vector3(-OffsetFromText + Mathf.Cos(f) * 1f, 1f);
		}
	}
}
