/*
 * An Action field with an inspector value that an ActionList parameter can override: AssignValue
 * takes the parameter with ParameterID when the list has one.
 */
using System.Collections.Generic;
using AC;

[System.Serializable]
public class BoolParameter
{
	public bool Value;
	public int ParameterID = -1;

	public void AssignValue(List<ActionParameter> parameters)
	{
		ActionParameter parameter = parameters != null && ParameterID >= 0 ? parameters.Find(x => x.ID == ParameterID) : null;
		if (parameter != null)
		{
			Value = parameter.intValue == 1;
		}
	}
}

[System.Serializable]
public class FloatParameter
{
	public float Value;
	public int ParameterID = -1;

	public void AssignValue(List<ActionParameter> parameters)
	{
		ActionParameter parameter = parameters != null && ParameterID >= 0 ? parameters.Find(x => x.ID == ParameterID) : null;
		if (parameter != null)
		{
			Value = parameter.parameterType == ParameterType.Integer ? parameter.intValue : parameter.floatValue;
		}
	}
}
