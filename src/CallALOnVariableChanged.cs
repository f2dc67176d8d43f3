/*
 * Runs the action list when one named variable from a chosen Variables component changes. The
 * variable is looked up on each enable and compared by reference.
 */
using UnityEngine;
using AC;

public class CallALOnVariableChanged : CallAL
{
	//Variables element that houses the variable that we are listening to.
	public Variables Variables;
	//Variables' name.
	public string VariableName;
	//Stored reference to the actual variables.
	private GVar variable;

	private void OnEnable()
	{
		variable = Variables.GetVariable(VariableName);
		KickStarter.eventManager.OnVariableChange += VariableChanged;
	}
	
	private void OnDisable()
	{
		if(KickStarter.eventManager)
		{
			KickStarter.eventManager.OnVariableChange -= VariableChanged;
		}
	}
	
	private void VariableChanged(GVar changedVariable)
	{
		// Changes reported before the scene has started are ignored.
		if (KickStarter.sceneSettings.SceneStarted && changedVariable == variable)
		{
			Call("Variable " + variable.label + " changed in component variables " + Variables.gameObject.name);
		}
	}
}
