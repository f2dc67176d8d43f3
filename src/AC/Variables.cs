/*
 * Keeps a list of variables on a GameObject. At Start, it first builds runtime translations if
 * runtime languages are enabled. If an attached RememberVariables has not already loaded data, it
 * then calls Download or Upload on each variable, depending on its updateLinkOnStart flag. The ID
 * lookups call Download with this component before returning a match, but the label lookup does
 * not. The ITranslatable methods hand off to the variable at the given list position.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{

	/**
	 * Stores local variables that persist between returning to the scene.
	 * This component is placed on any GameObject that needs to remember variables over scene changes.
	 */
	[AddComponentMenu("Adventure Creator/Logic/Variables")]
	[HelpURL("https://www.adventurecreator.org/scripting-guide/class_a_c_1_1_variables.html")]
	public class Variables : MonoBehaviour, ITranslatable
	{

		/** A List of all the variables that the component stores */
		public List<GVar> vars = new List<GVar>();


		void Start ()
		{
			if (KickStarter.runtimeLanguages)
			{
				foreach (GVar var in vars)
				{
					var.CreateRuntimeTranslations ();
				}
			}

			RememberVariables rememberVariables = GetComponent <RememberVariables>();
			// When saved data has been loaded, the loop below is skipped entirely, so each
			// variable keeps its loaded value.
			if (rememberVariables != null && rememberVariables.LoadedData)
			{
				// Handled by Load
			}
			else
			{
				foreach (GVar var in vars)
				{
					// Each variable is handled once: Download if updateLinkOnStart is set,
					// otherwise Upload. Both pass null as the component, whereas the lookups pass
					// this.
					if (var.updateLinkOnStart)
					{
						var.Download (VariableLocation.Component, null);
					}
					else
					{
						var.Upload (VariableLocation.Component, null);
					}
				}
			}
		}


		/**
		 * <summary>Gets one of its GVar entries by its ID number.</summary>
		 * <param name = "_id">The GVar's ID number</param>
		 * <returns>The GVar with the matching ID</returns>
		 */
		public GVar GetVariable (int _id)
		{
			// This is a linear search, and the first variable with a matching id wins if IDs
			// repeat. It returns null when nothing matches.
			foreach (GVar var in vars)
			{
				if (var.id == _id)
				{
					var.Download (VariableLocation.Component, this);
					return (var);
				}
			}
			return null;
		}


		/**
		 * <summary>Gets one of its GVar entries by its label.</summary>
		 * <param name = "label">The GVar's label</param>
		 * <returns>The GVar with the matching label</returns>
		 */
		public GVar GetVariable (string label)
		{
			// List.Find returns the first variable with an equal label, or null if none has one.
			// No Download call is made here.
			return vars.Find (x => x.label == label);
		}


		/**
		 * <summary>Gets one of its GVar entries by its ID number, if that GVar is of a given type.</summary>
		 * <param name = "_id">The GVar's ID number</param>
		 * <param name = "_type">The GVar's type (Boolean, Float, Integer, etc.)</param>
		 * <returns>The GVar with the matching ID, if it is of the matching type</returns>
		 */
		public GVar GetVariable (int _id, VariableType _type)
		{
			GVar tempVar = GetVariable (_id);
			// A missing ID and a type mismatch both give null. For example, asking for a Boolean
			// when ID 3 holds an Integer returns null.
			if (tempVar != null && tempVar.type == _type)
			{
				tempVar.Download (VariableLocation.Component, this);
				return (tempVar);
			}
			return null;
		}


		/**
		 * <summary>Gets a string entry previously registered for use with runtime language translation.  Although entries are displayed in the Speech Manager, they are stored here and are assigned unique IDs that remain fixed regardless of how the list is sorted or changed. These are the IDs that need to be referenced when calling the Speech Manager's translation functions.</summary>
		 * <param name = "index">The array index of the translation entry as stored in languageLines</param>
		 * <returns>The entry's text value</returns>
		 */
		public string GetTranslatableString (int index)
		{
			// The index selects from vars directly, so a value outside 0 to vars.Count - 1 throws
			// ArgumentOutOfRangeException.
			return vars[index].GetTranslatableString (index);
		}


		/**
		 * <summary>Gets the unique ID of a translatable string entry as stored within the Speech Manager (and the languages variable). If Speech Manager > Manage languages is enabled, this number will be needed when extracting text to be translated into text files, which will then be re-imported with translated text added.</summary>
		 * <param name = "index">The array index of the translation entry as stored in languageLines</param>
		 * <returns>The entry's ID number</returns>
		 */
		public int GetTranslationID (int index)
		{
			// This uses the same list position as GetTranslatableString, with the same range rule.
			return vars[index].GetTranslationID (index);
		}
		
	}

}
