/*
 * A ScrollRect that can be put back to its top.
 */
using UnityEngine.UI;

public class CustomScrollRect : ScrollRect
{
	public void ResetScroll()
	{
		verticalNormalizedPosition = 1f;
	}
}
