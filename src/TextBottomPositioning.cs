/*
 * Sizes a text rect to the reference width minus side padding whenever the camera aspect changes,
 * and each frame moves it vertically so it sits above the inventory menu when that menu is shown,
 * or at the lowest clamp otherwise.
 */
using AC;
using UnityEngine;
using UnityEngine.U2D;

public class TextBottomPositioning : MonoBehaviour
{
	public RectTransform textTransform;
	public float yOffset = 57f;
	public float yMinClamp = -100f;
	public float yMaxClamp = -32f;
	public int PaddingSide = 34;

	private void OnDisable()
	{
		CustomCamera2D.OnAspectChanged -= OnAspectChanged;
	}

	private void OnEnable()
	{
		CustomCamera2D.OnAspectChanged += OnAspectChanged;
		OnAspectChanged();
	}

	private void OnAspectChanged()
	{
		float width = Mathf.FloorToInt(CustomCamera2D.ReferenceResolutionX);
		if(Utility.IsMobileBuild())
		{
			// Mobile builds overwrite the field itself, so the inspector value is lost from the
			// first call on.
			this.PaddingSide = 64;
		}
		width -= PaddingSide * 2;

		// With a reference width of 480 and padding 34, width is 412, so the rect spans -206 to
		// 206 around its anchor.
		textTransform.offsetMin = new Vector2(-width / 2, textTransform.offsetMin.y);
		textTransform.offsetMax = new Vector2(width / 2, textTransform.offsetMax.y);
		textTransform.ForceUpdateRectTransforms();
	}

	public void LateUpdate()
	{
		Menu inventoryMenu = PlayerMenus.GetMenuWithName("Inventory");

		float y = yMinClamp;
		if(inventoryMenu && inventoryMenu.IsEnabled())
		{
			RectTransform aligner = inventoryMenu.LoadedRuntimeCanvas.GetComponentInChildren<AutoAlignAspect>().GetComponent<RectTransform>();

			float offset = yOffset;
			if(KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController)
			{
				offset += 12;
			}

			// The aligner at local y -150 gives 57 - 150 = -93, inside the -100 to -32 range.
			y = Mathf.Clamp(offset + aligner.localPosition.y, yMinClamp, yMaxClamp);
		}

		textTransform.localPosition = textTransform.localPosition.WithY(y);
	}
}
