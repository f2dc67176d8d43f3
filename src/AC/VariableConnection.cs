/*
 * Resolves a serialized reference to a single game variable, whether it is global, scene-local or
 * held by a Variables component, and returns it on request. GetVariable fills in the runtime
 * component reference the first time it is needed, then picks the lookup that matches the stored
 * location.
 */
using System;
using UnityEngine;

namespace AC
{

	/** A class that lets a component reference variables that are local, global, or belong to another component. */
	[Serializable]
	public class VariableConnection
	{

		/** The location of the variable(s) - Local, Global, or Component */
		public VariableLocation location;

		/** The Variables component that variables are being referenced from, if the location is Component */
		public Variables componentVariables;
		
		/// <summary>
		/// ID of the referenced variable, passed to the lookup for the chosen location; starts at
		/// -1.
		/// </summary>
		public int variableID = -1;
		/// <summary>
		/// Passed, together with componentVariables, to AssignComponentStatic when the runtime
		/// component is filled in.
		/// </summary>
		public int componentVariablesID = -1;

		// Runtime variables

		public Variables runtimeComponentVariables;

		
		/**
		 * <summary>Creates a clone of the VariableConnection</summary>
		 * <returns>The cloned object</returns>
		 */
		public VariableConnection Copy ()
		{
			// The copy shares the same component references as the original rather than
			// duplicating the components.
			VariableConnection newConnection = new VariableConnection ();

			newConnection.location = location;
			newConnection.variableID = variableID;
			newConnection.componentVariablesID = componentVariablesID;
			newConnection.componentVariables = componentVariables;

			newConnection.runtimeComponentVariables = runtimeComponentVariables;

			return newConnection;
		}


		/**
		 * <summary>Gets the referenced Variable object.</summary>
		 * <returns>The referenced Variable object</returns>
		 */
		public GVar GetVariable ()
		{
			// The result is cached, so the lookup runs only while the field is null; later calls
			// reuse it.
			if (runtimeComponentVariables == null)
			{
				// Ensures that pasted cinematics and Actions will be able to refer to updated ref
				runtimeComponentVariables = Action.AssignComponentStatic<Variables> (null, -1, componentVariablesID, componentVariables, true);
			}

			// Any location value other than these three throws.
			switch (location)
			{
				case VariableLocation.Global:
					return GlobalVariables.GetVariable (variableID, false);

				case VariableLocation.Local:
					return LocalVariables.GetVariable (variableID, null);

				case VariableLocation.Component:
					return runtimeComponentVariables.GetVariable (variableID);

				default:
					throw new Exception (string.Format ("Unknown variable location: {0}", location));
			}
		}
		
	}
	
}
