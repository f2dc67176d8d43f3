/*
 * Sets the highlight text to the translated hotspot label of the Locations menu button that has
 * this object's name.
 */
using UnityEngine;
using UnityEngine.UI;
using AC;

public class LocationTextHighlight : ControllerTextHighlight
{
	public override void UpdateHighlight()
	{
		MenuButton button = PlayerMenus.GetElementWithName("Locations", name) as MenuButton;
		Text.text = KickStarter.runtimeLanguages.GetTranslation(button.hotspotLabel);
	}
}
