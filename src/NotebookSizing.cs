/*
 * Switches the notebook menu between a regular and a big layout, using the big one on phone-sized
 * devices or when the language is Chinese. SetConnections must be called first with the menu and
 * its buttons. RefreshUISize then sets the note background, grid cells and offset, note fonts, and
 * the arrow and close buttons to the chosen sprites and sizes. It returns early without a canvas
 * and skips a missing grid, background or button.
 */
using AC;
using HeathenEngineering.UIX;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

public class NotebookSizing : MonoBehaviour
{
	/// <summary>
	/// Vertical anchored positions of the note grid; GetOffsetY picks one of the three.
	/// </summary>
	public int noteOffsetYRegular = -10;

	public int noteOffsetYBig = -13;

	public int noteOffsetYChinese = -12;

	/// <summary>
	/// Grid cell sizes for each layout, in UI units.
	/// </summary>
	public Vector2 noteCellSizeRegular = new Vector2(105f, 10f);

	public Vector2 noteCellSizeBig = new Vector2(142f, 17f);

	public Font fontRegular;

	public Font fontBig;

	public Sprite noteBGRegular;

	public Sprite noteBGBig;

	public Sprite arrowSpriteRegular;

	public Sprite arrowSpriteBig;

	public Sprite xSpriteRegular;

	public Sprite xSpriteBig;

	private AC.Menu notebookUI;

	private MenuButton leftButton;

	private MenuButton rightButton;

	private MenuButton closeButton;

	public void SetConnections(AC.Menu notebookUI, MenuButton leftButton, MenuButton rightButton, MenuButton closeButton)
	{
		this.notebookUI = notebookUI;
		this.leftButton = leftButton;
		this.rightButton = rightButton;
		this.closeButton = closeButton;
	}

	public void RefreshUISize()
	{
		Canvas canvas = (notebookUI ? notebookUI.LoadedRuntimeCanvas : null);
		if (!canvas)
		{
			return;
		}
		GridLayoutGroup noteGrid = canvas.GetComponentInChildren<GridLayoutGroup>();
		if (noteGrid)
		{
			Image noteBackground = noteGrid.transform.parent.GetComponent<Image>();
			if (noteBackground)
			{
				noteBackground.sprite = (ShowBigNotebook ? noteBGBig : noteBGRegular);
				// Sizes the background rect to the sprite's pixel rect, so the chosen sprite shows
				// at native size.
				noteBackground.rectTransform.sizeDelta = new Vector2(noteBackground.sprite.rect.width, noteBackground.sprite.rect.height);
				// Applies the new size now, before the grid inside it is resized and moved.
				noteBackground.rectTransform.ForceUpdateRectTransforms();
			}
			noteGrid.cellSize = (ShowBigNotebook ? noteCellSizeBig : noteCellSizeRegular);
			RectTransform noteGridRect = noteGrid.GetComponent<RectTransform>();
			noteGridRect.anchoredPosition = new Vector2(noteGridRect.anchoredPosition.x, GetOffsetY());
			noteGridRect.ForceUpdateRectTransforms();
			foreach (VOText noteText in noteGrid.GetComponentsInChildren<VOText>())
			{
				// Chinese text keeps its current font; for other languages the big font follows
				// phone size alone.
				if (Options.GetLanguageName() != "Chinese")
				{
					noteText.font = (Utility.IsDevicePhoneSize ? fontBig : fontRegular);
				}
			}
		}
		if (leftButton && leftButton.uiButton)
		{
			Button leftUIButton = leftButton.uiButton;
			RectTransform leftButtonRect = leftUIButton.GetComponent<RectTransform>();
			// Index 1 skips the first Image found, which is the button's own if it has one, and
			// expects the arrow to come next.
			Image leftArrow = leftUIButton.GetComponentsInChildren<Image>()[1];
			RectTransform leftArrowRect = leftArrow.GetComponent<RectTransform>();
			if (ShowBigNotebook)
			{
				leftArrow.sprite = arrowSpriteBig;
			}
			else
			{
				leftArrow.sprite = arrowSpriteRegular;
			}
			leftArrowRect.sizeDelta = new Vector2(leftArrow.sprite.texture.width, leftArrow.sprite.texture.height);
			// Button height follows the arrow texture height, while its width is kept.
			leftButtonRect.sizeDelta = new Vector2(leftButtonRect.sizeDelta.x, leftArrowRect.sizeDelta.y);
		}
		if (rightButton && rightButton.uiButton)
		{
			Button rightUIButton = rightButton.uiButton;
			RectTransform rightButtonRect = rightUIButton.GetComponent<RectTransform>();
			Image rightArrow = rightUIButton.GetComponentsInChildren<Image>()[1];
			RectTransform rightArrowRect = rightArrow.GetComponent<RectTransform>();
			if (ShowBigNotebook)
			{
				rightArrow.sprite = arrowSpriteBig;
			}
			else
			{
				rightArrow.sprite = arrowSpriteRegular;
			}
			rightArrowRect.sizeDelta = new Vector2(rightArrow.sprite.texture.width, rightArrow.sprite.texture.height);
			rightButtonRect.sizeDelta = new Vector2(rightButtonRect.sizeDelta.x, rightArrowRect.sizeDelta.y);
		}
		if (closeButton && closeButton.uiButton)
		{
			Button closeUIButton = closeButton.uiButton;
			Image closeImage = closeButton.uiButton.GetComponent<Image>();
			RectTransform closeImageRect = closeImage.GetComponent<RectTransform>();
			if (ShowBigNotebook)
			{
				closeImage.sprite = xSpriteBig;
				// Only Chinese on a non-phone device keeps colour tint on the big close button.
				if (Options.GetLanguageName() == "Chinese" && !Utility.IsDevicePhoneSize)
				{
					closeUIButton.transition = Selectable.Transition.ColorTint;
					closeImage.color = new Color(1f, 1f, 1f, 0.9f);
				}
				else
				{
					closeUIButton.transition = Selectable.Transition.None;
					closeImage.color = new Color(1f, 1f, 1f, 0.9f);
					closeUIButton.gameObject.SetActive(false);
					// Deactivating and reactivating the object runs its disable and enable
					// handlers again within this call.
					closeUIButton.gameObject.SetActive(true);
				}
			}
			else
			{
				closeImage.sprite = xSpriteRegular;
				closeImage.color = new Color(1f, 1f, 1f, 0.9f);
				closeUIButton.transition = Selectable.Transition.ColorTint;
			}
			// The close image takes the texture's pixel size.
			closeImageRect.sizeDelta = new Vector2(closeImage.sprite.texture.width, closeImage.sprite.texture.height);
		}
	}

	private static bool ShowBigNotebook
	{
		get
		{
			return Utility.IsDevicePhoneSize || Options.GetLanguageName() == "Chinese";
		}
	}

	private int GetOffsetY()
	{
		// Chinese wins over device size; for example, Chinese on a phone gives noteOffsetYChinese
		// (-12 by default), not noteOffsetYBig.
		if (Options.GetLanguageName() == "Chinese")
		{
			return noteOffsetYChinese;
		}
		if (!Utility.IsDevicePhoneSize)
		{
			return noteOffsetYRegular;
		}
		return noteOffsetYBig;
	}
}
