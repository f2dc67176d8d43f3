/*
 * Lets an action list call a public method on a component through reflection. AssignValues
 * resolves the target object, each argument's component variables and any linked list parameters.
 * It also keeps the list's parameters, so the method's return value can later be written back into
 * one of them. Run turns each CallParameter into an argument object, finds the type by its full
 * name, the component on the object and the method by name, then invokes it and stores the result.
 * Failures in the lookup, the call or the storing are logged, and the action still finishes at
 * once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace AC
{

	/// <summary>
	/// Passed to called methods for ComponentVariable arguments. It holds the Variables component
	/// and the id, and resolves the GVar only when GetVariable is called.
	/// </summary>
	public class VariableFunctionParameter
	{
		private readonly Variables variables;
		private readonly int variableID;

		public VariableFunctionParameter (Variables variables, int variableID)
		{
			this.variables = variables;
			this.variableID = variableID;
		}

		public GVar GetVariable ()
		{
			return variables.GetVariable (variableID);
		}
	}


	[System.Serializable]
	public class CallParameter
	{
		public bool UseVariable;
		public VariableLocation VarLocation;
		public Variables ComponentVariables;
		public int ComponentVariablesID;
		public int VariableID = -1;
		public int LinkedParameterID = -1;
		public ActionParameter LocalParameter = new ActionParameter (0);
	}


	[System.Serializable]
	public class ActionCallScript : Action
	{
		public int ScriptParameterID = -1;
		public GameObject ScriptObject;
		public GameObject RuntimeScriptObject;
		public MonoBehaviour Script;
		public int ScriptID = -1;
		public string ScriptName = "";
		public string ScriptTypeFullName;
		public string MethodName;
		public List<CallParameter> CallParameters = new List<CallParameter>();
		public int ReturnValueParameterID = -1;
		public bool IgnoreWhenSkipping;
        /// <summary>
        /// Kept from AssignValues so SetReturnValue can find the target parameter.
        /// </summary>
        public List<ActionParameter> parentParameters { get; private set; }

        public ActionCallScript ()
		{
			isDisplayed = true;
		}


		override public ActionCategory category { get { return ActionCategory.Custom; }}
		override public string title { get { return "Call Script"; }}
		override public string description { get { return "Calls function on a script."; }}


        override public void AssignValues (List<ActionParameter> parameters)
        {
	        parentParameters = parameters;
            RuntimeScriptObject = AssignGameObject (parameters, ScriptParameterID, ScriptID, ScriptObject);
            foreach (CallParameter call in CallParameters)
            {
                call.ComponentVariables = AssignComponent (call.ComponentVariablesID, call.ComponentVariables);
                if (parameters != null && call.LinkedParameterID != -1)
                {
					// SingleOrDefault throws if several parameters share the ID. If none matches,
					// it gives null and the error below is logged.
					ActionParameter linkedAP = parameters.SingleOrDefault(x => x.ID == call.LinkedParameterID);
					if (linkedAP != null)
					{
						// The linked value is copied into LocalParameter, and GetMessageValue
						// reads it from there.
						call.LocalParameter.CopyValues(linkedAP);
					}
					else
					{
						Debug.LogError($"{name} could not find parameter in AL with ID {call.LinkedParameterID}");
					}
				}
            }
            base.AssignValues (parameters);
        }

		override public float Run ()
		{
			// The arguments are built before the try block, so only the lookup, the invoke and the
			// return-value steps have their exceptions caught and logged.
			var messageValues = CallParameters.Select(GetMessageValue).ToArray();

			try
			{
				var actionName = title;
				if(RuntimeScriptObject == null) throw new System.Exception($"{actionName} is missing script reference!");
				var type = System.Type.GetType(ScriptTypeFullName);
				if(type == null) throw new System.Exception($"{actionName} is referencing {ScriptName} which does not exist!");
				var component = RuntimeScriptObject.GetComponent(type);
				if(component == null) throw new System.Exception($"{actionName}, game object {RuntimeScriptObject.name} does not have {ScriptName}!");
				// GetMethod by name alone finds public methods only. With overloads it throws an
				// ambiguous-match exception, which the catch below logs.
				var method = type.GetMethod(MethodName);
				if(method == null) throw new System.Exception($"{actionName} is referencing {MethodName} which does not exist in {ScriptName}!");

				// The argument array must match the method's parameters in count, order and type.
				// An exception thrown inside the method arrives wrapped, which is why the log
				// prints InnerException.
				var messageReturnValue = method.Invoke(component, messageValues);
				SetReturnValue(messageReturnValue);
			}
			catch (System.Exception e)
			{
				Debug.LogError($"Calling {ScriptName}.{MethodName} threw {e.InnerException} - {e.Message}");
			}
			return 0f;
		}
		
		/// <summary>
		/// Returns null when a variable is selected but Component location has no Variables, or
		/// when the parameter type is unhandled. For Boolean, intValue 1 gives true and 0 gives
		/// false.
		/// </summary>
		private object GetMessageValue(CallParameter call)
		{
			object value = null;
			
			if (call.UseVariable && call.VariableID != -1)
			{
				switch (call.VarLocation)
				{
					case VariableLocation.Global:
						value = GlobalVariables.GetVariable (call.VariableID).GetValue ();
						break;

					case VariableLocation.Local:
						value = LocalVariables.GetVariable (call.VariableID).GetValue ();
						break;

					case VariableLocation.Component:
						if (call.ComponentVariables != null)
						{
							value = call.ComponentVariables.GetVariable (call.VariableID).GetValue ();
						}
						break;
				}
			}
			else
			{
				switch (call.LocalParameter.parameterType)
				{
					case ParameterType.Boolean:
						value = (call.LocalParameter.intValue > 0);
						break;

					case ParameterType.Integer:
						value = call.LocalParameter.intValue;
						break;

					case ParameterType.Float:
						value = call.LocalParameter.floatValue;
						break;

					case ParameterType.Vector3:
						value = call.LocalParameter.vector3Value;
						break;

					case ParameterType.String:
						if (call.LocalParameter.shouldTranslate)
						{
							value = KickStarter.runtimeLanguages.GetTranslation (call.LocalParameter.stringValue, call.LocalParameter.stringLineID);
						}
						else
						{
							value = call.LocalParameter.stringValue;
						}
						break;

					case ParameterType.ComponentVariable:
						value = new VariableFunctionParameter (call.LocalParameter.variables, call.LocalParameter.intValue);
						break;

					case ParameterType.GameObject:
						value = call.LocalParameter.gameObject;
						break;

					case ParameterType.UnityObject:
						value = call.LocalParameter.objectValue;
						break;
				}
			}
			return value;
		}

        /// <summary>
        /// An ID of -1 means the result is discarded. A void method yields null from Invoke, and
        /// that null is passed to SetValue.
        /// </summary>
        private void SetReturnValue(object returnValue)
		{
			if(ReturnValueParameterID == -1) return;

			var parameter = parentParameters.SingleOrDefault(x => x.ID == ReturnValueParameterID);
			if(parameter == null) throw new System.Exception($"Could not find parameter in AL with ID {ReturnValueParameterID}");
			parameter.SetValue(returnValue);
		}


        /// <summary>
        /// Skipping makes the same call unless IgnoreWhenSkipping is set.
        /// </summary>
        public override void Skip ()
		{
			if (!IgnoreWhenSkipping)
			{
				Run ();
			}
        }
    }

}
