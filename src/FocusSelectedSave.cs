using System;
using System.Linq;
using AC;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class FocusSelectedSave : MonoBehaviour
{
	public float lerpTime;

	ScrollRect scrollRect;
	SaveGameButton[] saveButtons;
	float highlightedIndex;
	#region Private methods

	private float CalculateVerticalPosition()
	{
		var numberOfsaveGames = saveButtons.Count(x => x.gameObject.activeInHierarchy);
		if (numberOfsaveGames > 1)
		{
			// 0 means the scrollposition at the bottom of the scrollview, 1 is the top
			// because the items are sorted the selected item is always at lower index.
			// The scroll therefore needs to go from 1 -> 0
			return 1 - Mathf.Clamp(highlightedIndex / (numberOfsaveGames - 1), 0f, 1f);
		}
		else
		{
			return 0;
		}
	}
	#endregion
	#region Public methods

	public void OnEnable()
	{
		scrollRect = GetComponent<ScrollRect>();
		saveButtons = GetComponentsInChildren<SaveGameButton>();
	}

	public void Update()
	{
		if (KickStarter.settingsManager.inputMethod != InputMethod.KeyboardOrController)
		{
			return;
		}

		var highlightedButton = saveButtons.FirstOrDefault(x => x.IsSaveHighlighted);
		if (highlightedButton != null)
		{
			highlightedIndex = Array.IndexOf(saveButtons, highlightedButton);
		}

		scrollRect.verticalNormalizedPosition = Mathf.Lerp(scrollRect.verticalNormalizedPosition, CalculateVerticalPosition(), Time.unscaledDeltaTime / lerpTime);
	}
	#endregion
}
