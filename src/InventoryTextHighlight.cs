using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AC;

public class InventoryTextHighlight : ControllerTextHighlight
{
	int slotNumber;
	MenuInventoryBox invBox;
	bool forceLabelWithoutCombineText;

	public override void OnEnable()
	{
		KickStarter.eventManager.OnMenuTurnOff += MenuTurnOff;
		KickStarter.eventManager.OnInventorySelect += InventorySelected;
		KickStarter.eventManager.OnInventoryDeselect += InventoryDeselected;
		KickStarter.eventManager.OnMenuElementShift += InventoryShift;

		base.OnEnable();
	}

	public override void OnDisable()
	{
		if (KickStarter.eventManager)
		{
			KickStarter.eventManager.OnMenuTurnOff -= MenuTurnOff;
			KickStarter.eventManager.OnInventorySelect -= InventorySelected;
			KickStarter.eventManager.OnInventoryDeselect -= InventoryDeselected;
			KickStarter.eventManager.OnMenuElementShift -= InventoryShift;
		}

		base.OnDisable();
	}

	public override void Start()
	{
		invBox = PlayerMenus.GetElementWithName("Inventory", "InventoryBox") as MenuInventoryBox;
		slotNumber = int.Parse(name.Remove(0, "btnSlot".Length)) - 1;

		base.Start();
	}

	void MenuTurnOff(Menu _menu, bool isinstant)
	{
		if (_menu.title == "Inventory")
		{
			Hide();
		}
	}

	void InventorySelected(InvItem selected)
	{
		UpdateHighlight();
	}

	void InventoryDeselected(InvItem deselected)
	{
		forceLabelWithoutCombineText = true;
		UpdateHighlight();
		forceLabelWithoutCombineText = false;
	}

	void InventoryShift(MenuElement _element, AC_ShiftInventory shifttype)
	{
		UpdateHighlight();
	}

	protected override void Show()
	{
		// Prevent against showing highlight during inventory close, even with controller
		if (!PlayerMenus.GetMenuWithName("Inventory").IsFadingOut())
		{
			base.Show();
		}
	}

	public override void UpdateHighlight()
	{
		// Set first so that size is updated based on new text
		Text.text = forceLabelWithoutCombineText
					? invBox.GetLabel(slotNumber, Options.GetLanguage())
					: invBox.GetHotspotLabelOverride(slotNumber, Options.GetLanguage());

		// Keep hidden during size update so that laggy movement isn't shown
		Text.enabled = false;

		// Set size in late update, after evenly spaced elements scripts have run, so that the
		// size is correct for this frame
		updateTextNextLateUpdate = true;
	}

	bool updateTextNextLateUpdate;

	public void LateUpdate()
	{
		if (updateTextNextLateUpdate)
		{
			Text.enabled = true;
			UpdateTextPosition();
		}
	}

	void UpdateTextPosition()
	{
		UpdateTextScreenClamping(Text, Highlight.position);
		updateTextNextLateUpdate = false;
	}

	void UpdateTextScreenClamping(Text text, Vector3 parentPosition)
	{
		RectTransform rect = text.rectTransform;
		float previousY = rect.anchoredPosition.y;
		rect.position = CustomCamera2D.GetCameraClampedWorldPosition(text, parentPosition) + new Vector3(0f, 0f, 1f);
		// Anchored position is not correct as it is snapped away from controller movement
		// unless we push the move ahead a few frames. This lag isn't visible when setting
		// the size after the text has moved away from the previous selection.
		rect.anchoredPosition = new Vector2(Mathf.Round(rect.anchoredPosition.x), previousY);
	}
}
