/*
 * Shows the named AC menu element only while the input method equals EnableOnInput. If no element
 * has that name, nothing happens.
 */
using UnityEngine;
using AC;

public class InputMethodElementVisibility : OnSpecificInputMethod
{
	public string MenuName;
	public string ButtonName;
	public InputMethod EnableOnInput;

	protected override void InputChanged(InputMethod inputMethod)
	{
		MenuElement element = PlayerMenus.GetElementWithName(MenuName, ButtonName);
		if (element != null)
		{
			element.IsVisible = inputMethod == EnableOnInput;
		}
	}
}
