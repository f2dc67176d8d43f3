/*
 * A bool field of an Action that a parameter can override: AssignValue takes the value of the
 * parameter with parameterID (ints, 1 = true) when there is one.
 */
using System.Collections.Generic;

namespace AC
{
	[System.Serializable]
	public class BoolParameter
	{
		public bool Value;
		public int parameterID = -1;

		public void AssignValue (List<ActionParameter> parameters)
		{
			ActionParameter parameter = Action.GetParameterWithID (parameters, parameterID);
			if (parameter != null)
			{
				Value = parameter.intValue == 1;
			}
		}
	}
}
