using AC;
using HeathenEngineering.UIX;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

public class NotebookSizing : MonoBehaviour
{
	public int noteOffsetYRegular = -10;

	public int noteOffsetYBig = -13;

	public int noteOffsetYChinese = -12;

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
		Canvas obj = ((bool)notebookUI ? notebookUI.LoadedRuntimeCanvas : null);
		if (!obj)
		{
			return;
		}
		GridLayoutGroup componentInChildren = obj.GetComponentInChildren<GridLayoutGroup>();
		if ((bool)componentInChildren)
		{
			Image component = componentInChildren.transform.parent.GetComponent<Image>();
			if ((bool)component)
			{
				component.sprite = (ShowBigNotebook ? noteBGBig : noteBGRegular);
				component.rectTransform.sizeDelta = new Vector2(component.sprite.rect.width, component.sprite.rect.height);
				component.rectTransform.ForceUpdateRectTransforms();
			}
			componentInChildren.cellSize = (ShowBigNotebook ? noteCellSizeBig : noteCellSizeRegular);
			RectTransform component2 = componentInChildren.GetComponent<RectTransform>();
			component2.anchoredPosition = new Vector2(component2.anchoredPosition.x, GetOffsetY());
			component2.ForceUpdateRectTransforms();
			VOText[] componentsInChildren = componentInChildren.GetComponentsInChildren<VOText>();
			foreach (VOText obj2 in componentsInChildren)
			{
				if (Options.GetLanguageName() != "Chinese")
				{
					obj2.font = (Utility.IsDevicePhoneSize ? fontBig : fontRegular);
				}
			}
		}
		if (leftButton && (bool)leftButton.uiButton)
		{
			Button button = leftButton.uiButton;
			RectTransform component3 = button.GetComponent<RectTransform>();
			Image component4 = button.GetComponentsInChildren<Image>()[1];
			RectTransform component5 = component4.GetComponent<RectTransform>();
			if (ShowBigNotebook)
			{
				component4.sprite = arrowSpriteBig;
			}
			else
			{
				component4.sprite = arrowSpriteRegular;
			}
			component5.sizeDelta = new Vector2(component4.sprite.texture.width, component4.sprite.texture.height);
			component3.sizeDelta = new Vector2(component3.sizeDelta.x, component5.sizeDelta.y);
		}
		if (rightButton && (bool)rightButton.uiButton)
		{
			Button button2 = rightButton.uiButton;
			RectTransform component6 = button2.GetComponent<RectTransform>();
			Image component7 = button2.GetComponentsInChildren<Image>()[1];
			RectTransform component8 = component7.GetComponent<RectTransform>();
			if (ShowBigNotebook)
			{
				component7.sprite = arrowSpriteBig;
			}
			else
			{
				component7.sprite = arrowSpriteRegular;
			}
			component8.sizeDelta = new Vector2(component7.sprite.texture.width, component7.sprite.texture.height);
			component6.sizeDelta = new Vector2(component6.sizeDelta.x, component8.sizeDelta.y);
		}
		if (closeButton && (bool)closeButton.uiButton)
		{
			Button button3 = closeButton.uiButton;
			Image component9 = closeButton.uiButton.GetComponent<Image>();
			RectTransform component10 = component9.GetComponent<RectTransform>();
			if (ShowBigNotebook)
			{
				component9.sprite = xSpriteBig;
				if (Options.GetLanguageName() == "Chinese" && !Utility.IsDevicePhoneSize)
				{
					button3.transition = Selectable.Transition.ColorTint;
					component9.color = new Color(1f, 1f, 1f, 0.9f);
				}
				else
				{
					button3.transition = Selectable.Transition.None;
					component9.color = new Color(1f, 1f, 1f, 0.9f);
					button3.gameObject.SetActive(false);
					button3.gameObject.SetActive(true);
				}
			}
			else
			{
				component9.sprite = xSpriteRegular;
				component9.color = new Color(1f, 1f, 1f, 0.9f);
				button3.transition = Selectable.Transition.ColorTint;
			}
			component10.sizeDelta = new Vector2(component9.sprite.texture.width, component9.sprite.texture.height);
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
