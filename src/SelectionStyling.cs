/*
 * Switches a button and its background between a selected look and the colours it started with.
 * The original colours are captured on the first enable, Select applies the selected colours, and
 * Deselect puts the originals back.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectionStyling : MonoBehaviour
{
	public Button button;
	public Image background;
	public Color selectedBackgroundColor;
	Color originalBackgroundColor;
	Color originalNormalColor;
	bool hasSetOriginalColors = false;
	#region Public methods

	public void OnEnable()
	{
		// The originals are only recorded once, so re-enabling a button that is still selected
		// does not store the selected colours as its originals.
		if (hasSetOriginalColors)
		{
			return;
		}
		originalBackgroundColor = background.color;
		originalNormalColor = button.colors.normalColor;
		hasSetOriginalColors = true;
	}

	public void Select()
	{
		background.color = selectedBackgroundColor;
		// The button's own selected colour becomes its normal colour, so the selected look stays
		// after focus moves elsewhere.
		SetButtonColor(button.colors.selectedColor);
	}

	public void Deselect()
	{
		background.color = originalBackgroundColor;
		SetButtonColor(originalNormalColor);
	}
	#endregion
	#region Private methods

	private void SetButtonColor(Color color)
	{
		// ColorBlock is a struct, so it is copied, changed and assigned back. The normal,
		// highlighted and pressed colours are all set to one value, so hovering or pressing does
		// not change the look.
		var colors = button.colors;
		colors.normalColor = color;
		colors.highlightedColor = color;
		colors.pressedColor = color;
		button.colors = colors;
	}
	#endregion
}
