/*
 * Binds a Toggle to an AC boolean global variable. User changes write the variable, and Update
 * pushes the variable back into the toggle each frame, on late enable and after loading.
 */
using UnityEngine;
using UnityEngine.UI;
using AC;

[RequireComponent(typeof(Toggle))]
public class ToggleToVariable : LateEnabledBehaviour
{
	public VariableConnection VariableConnection;
	Toggle toggle;

	GVar variable;

	protected override void Start()
	{
		toggle = GetComponent<Toggle>();
		toggle.onValueChanged.AddListener(ChangeVariable);

		variable = VariableConnection.GetVariable();
		KickStarter.eventManager.OnFinishLoading += Update;

		base.Start();
	}

	protected override void OnLateEnable()
	{
		Update();
	}

	protected override void OnLateDisable()
	{
	}

	private void OnDestroy()
	{
		if (KickStarter.eventManager)
		{
			KickStarter.eventManager.OnFinishLoading -= Update;
		}

		if (toggle != null)
		{
			toggle.onValueChanged.RemoveListener(ChangeVariable);
		}
	}

	void ChangeVariable(bool newValue)
	{
		variable.BooleanValue = newValue;
	}

	/// <summary>
	/// Only writes on a mismatch, so the ChangeVariable it triggers stores the same value.
	/// </summary>
	public void Update()
	{
		if (toggle.isOn != variable.BooleanValue)
		{
			// Records this object's name in CallALOnClick.IgnoreOnceFor before the programmatic
			// isOn change.
			CallALOnClick.IgnoreOnceFor = name;
			toggle.isOn = variable.BooleanValue;
		}
	}
}
