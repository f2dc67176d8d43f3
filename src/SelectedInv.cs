/*
 * Shows the selected inventory item's icon beside the bag button for controller players. While
 * not enabled the icon is hidden; enabling it again shows the item still selected.
 */
using AC;
using UnityEngine;
using UnityEngine.UI;

public class SelectedInv : MonoBehaviour
{
	public RawImage Icon;

	private InvItem shownItem;
	private bool isEnabled = true;

	public bool IsEnabled
	{
		get { return isEnabled; }
		set
		{
			isEnabled = value;
			UpdateIcon();
		}
	}

	public void Show(InvItem item)
	{
		shownItem = item;
		UpdateIcon();
	}

	public void Hide()
	{
		shownItem = null;
		UpdateIcon();
	}

	private void UpdateIcon()
	{
		bool visible = isEnabled && shownItem != null;
		if (visible)
		{
			Icon.texture = shownItem.tex;
		}
		Icon.gameObject.SetActive(visible);
	}
}
