/*
 * Attribute that resolves a named global variable to its string value, falling back to the name
 * itself when no such variable exists.
 */
using System;
using AC;

public class StringVariableAttribute : Attribute
{
	private string variableName;

	public StringVariableAttribute(string variableName)
	{
		this.variableName = variableName;
	}

	public string GetVariableValue()
	{
		GVar variable = GlobalVariables.GetVariable(variableName);
		if (variable != null)
		{
			return variable.GetValueString(0);
		}
		return variableName;
	}
}
