/*
 * Sizes a screenshot's border so the image fits within MaxSize while keeping its aspect ratio.
 * SetScreenshot sets the texture and marks the size as stale, and the resize runs on the next
 * OnGUI call.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveGameScreenshot : MonoBehaviour
{
	public LayoutGroup Border;
	public RawImage Image;
	public Vector2Int MaxSize;

	bool needsSizeUpdate;
	RectTransform borderTransform;

	#region Private methods

	private void Start()
	{
		borderTransform = Border.GetComponent<RectTransform>();
	}

	/// <summary>
	/// The resize is done here rather than in SetScreenshot, so it happens once per new texture on
	/// the next GUI pass.
	/// </summary>
	private void OnGUI()
	{
		if (needsSizeUpdate)
		{
			UpdateScreenshotSize();
			needsSizeUpdate = false;
		}
	}

	private void UpdateScreenshotSize()
	{
		// With no texture, the border keeps its previous size.
		if (Image.texture == null)
		{
			return;
		}

		float imgRatio = (float)Image.texture.width / Image.texture.height;
		float maxRatio = (float)MaxSize.x / MaxSize.y;
		// A wider image is limited by width. For example, 1920x1080 (ratio 1.78) in a 400x300 box
		// (ratio 1.33) becomes 400x225. A taller image is limited by height instead.
		if (imgRatio > maxRatio)
		{
			borderTransform.sizeDelta = new Vector2(MaxSize.x, MaxSize.x * (1 / imgRatio));
		}
		else
		{
			borderTransform.sizeDelta = new Vector2(MaxSize.y * imgRatio, MaxSize.y);
		}
	}
	#endregion
	#region Public methods

	public void SetScreenshot(Texture2D texture)
	{
		Image.texture = texture;
		// The image turns fully transparent when there is no screenshot, so nothing shows inside
		// the border.
		Image.color = texture != null ? Color.white : new Color(0, 0, 0, 0);
		needsSizeUpdate = true;
	}
	#endregion
}
