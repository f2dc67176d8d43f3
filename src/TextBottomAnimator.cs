/*
 * Holds a normal and a typewriter font, runs a caller-supplied animation coroutine on this object,
 * and sets the font on a child ExternallySetFont found at enable.
 */
using AC;
using UnityEngine;
using UnityEngine.U2D;

public class TextBottomAnimator : MonoBehaviour
{
	public Font normalFont;
	public Font typewriterFont;
	private ExternallySetFont externallySetFont;

	private void OnEnable()
	{
		externallySetFont = GetComponentInChildren<ExternallySetFont>();
	}

	public void StartAnimation(TextBottomAnimation animation)
	{
		StartCoroutine(animation.StartAnimation());
	}

	public void SetFont(Font font)
	{
		externallySetFont.CurrentFont = font;
	}
}
