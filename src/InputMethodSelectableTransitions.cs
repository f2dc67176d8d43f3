/*
 * Removes the Selectable's transition and sets its image to the normal color under
 * NoTransitionOnInput. Under any other input method it restores the transition and color captured
 * at first enable.
 */
using UnityEngine;
using UnityEngine.UI;
using AC;

public class InputMethodSelectableTransitions : OnSpecificInputMethod
{
	public Selectable Selectable;
	public InputMethod NoTransitionOnInput;

	Selectable.Transition? originalTransition;
	Color? originalGraphicColor;

	protected override void OnEnable()
	{
		// The originals are captured only once, before base.OnEnable, because base.OnEnable
		// applies InputChanged at once. A later capture could record the None transition instead.
		if(!originalTransition.HasValue)
		{
			originalTransition = Selectable.transition;
		}
		if (!originalGraphicColor.HasValue)
		{
			// Stays null when the target graphic is not an Image, and then no color is restored.
			originalGraphicColor = (Selectable.targetGraphic as Image)?.color;
		}

		base.OnEnable();
	}

	protected override void InputChanged(InputMethod inputMethod)
	{
		Image image = Selectable.targetGraphic as Image;
		if (inputMethod == NoTransitionOnInput)
		{
			Selectable.transition = Selectable.Transition.None;

			if (image)
			{
				image.color = Selectable.colors.normalColor;
			}
		}
		else {
			if (originalTransition.HasValue)
			{
				Selectable.transition = originalTransition.Value;
			}
			if (image && originalGraphicColor.HasValue)
			{
				image.color = originalGraphicColor.Value;
			}
		}
	}
}
