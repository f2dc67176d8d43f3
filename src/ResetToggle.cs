/*
 * Resets a single Options menu toggle and the boolean global variable behind it to a default set
 * in the inspector.
 */
using UnityEngine;
using AC;

public class ResetToggle : MonoBehaviour, OptionsSetting
{
	public string ToggleName;
	public string VariableName;
	public bool DefaultValue;
	MenuToggle toggle;
	GVar variable;

	public void Start()
	{
		toggle = PlayerMenus.GetElementWithName("Options", ToggleName) as MenuToggle;
		variable = GlobalVariables.GetVariable(VariableName);
	}

	/// <summary>
	/// The menu toggle and the global variable are set separately, so both show the default. Start
	/// must have run first so that both references are filled.
	/// </summary>
	public void ResetToDefault()
	{
		toggle.isOn = DefaultValue;
		variable.BooleanValue = DefaultValue;
		variable.Upload(VariableLocation.Global);
	}
}
