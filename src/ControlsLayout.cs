/*
 * Each time this object is enabled, it shows the on-screen controls image that matches the
 * connected controller. All six layout objects are hidden first, and then the one chosen by
 * ControllerMappings.GetController is shown. A controller value that no case matches leaves every
 * layout hidden.
 */
using UnityEngine;

public class ControlsLayout : MonoBehaviour
{
	public GameObject X360Layout;
	public GameObject XOneLayout;
	public GameObject PS4Layout;
	public GameObject PS5Layout;
	public GameObject SwitchJoyLayout;
	public GameObject SwitchProLayout;

	#region Private methods

	private void OnEnable()
	{
		X360Layout.SetActive(false);
		XOneLayout.SetActive(false);
		PS4Layout.SetActive(false);
		PS5Layout.SetActive(false);
		SwitchJoyLayout.SetActive(false);
		SwitchProLayout.SetActive(false);

		var controller = ControllerMappings.GetController();

		switch (controller)
		{
			case ControllerMappings.Controller.Xbox360:
				X360Layout.SetActive(true);
				break;
			case ControllerMappings.Controller.XboxOne:
				XOneLayout.SetActive(true);
				break;
			// DualShock2, DualShock3 and DualShock4 all share the PS4 layout, so only DualSense
			// gets a layout of its own.
			case ControllerMappings.Controller.DualShock2 or
			ControllerMappings.Controller.DualShock3 or
			ControllerMappings.Controller.DualShock4:
				PS4Layout.SetActive(true);
				break;
			case ControllerMappings.Controller.DualSense:
				PS5Layout.SetActive(true);
				break;
			case ControllerMappings.Controller.SwitchJoy:
				SwitchJoyLayout.SetActive(true);
				break;
			case ControllerMappings.Controller.SwitchPro:
				SwitchProLayout.SetActive(true);
				break;
		}
	}
	#endregion
}
