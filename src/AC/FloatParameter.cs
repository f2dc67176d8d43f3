/*
 * A float field of an Action that a parameter can override: AssignValue takes the value of the
 * parameter with parameterID when there is one.
 */
using System.Collections.Generic;

namespace AC
{
	[System.Serializable]
	public class FloatParameter
	{
		public float Value;
		public int parameterID = -1;

		public void AssignValue (List<ActionParameter> parameters)
		{
			ActionParameter parameter = Action.GetParameterWithID (parameters, parameterID);
			if (parameter != null)
			{
				Value = parameter.floatValue;
			}
		}
	}
}
