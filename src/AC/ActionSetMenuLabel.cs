/*
 * Sets the text, and optionally the color, of a named label or button element in a named menu. Up
 * to ten format values can be given. Each is a fixed string or the current value of a global,
 * local or component variable. AssignValues fills the strings and component references from
 * parameters, and Run collects the first formatCount values for the label to substitute. Skip
 * simply runs the action.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{

	[System.Serializable]
	public class ActionSetMenuLabel : Action, ITranslatable
	{

		public string menuName;
		public string elementName;

		public string label;
		public int lineID = -1;
		public bool changeColor;
		public Color newColor;
		/// <summary>
		/// How many of the ten format slots Run reads; 0 sets the label with no format values.
		/// </summary>
		public int formatCount;
		
		public int menuNameParameterID = -1;
		public int labelParameterID = -1;


		/// <summary>
		/// Fixed capacity for every format array; the parameter ID arrays start with -1 in every
		/// slot.
		/// </summary>
		private const int maxFormats = 10;

		public bool[] formatFromVariable = new bool[maxFormats];
		public VariableLocation[] varLocation = new VariableLocation[maxFormats];
		public string[] format = new string[maxFormats];
		public int[] formatVariableID = new int[maxFormats];
		public int[] formatStringParameterID = new int[maxFormats] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
		public int[] formatVariableParameterID = new int[maxFormats] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
		public int[] componentVariablesID = new int[maxFormats];
		public Variables[] componentVariables = new Variables[maxFormats];


		public ActionSetMenuLabel ()
		{
			this.isDisplayed = true;
		}


		public override ActionCategory category
		{ 
			get { return ActionCategory.Menu; }
		}


		public override string title
		{
			get { return "Set label text"; }
		}
		
		
		public override string description
		{
			get { return "Set the text of a label or button menu element."; }
		}


		override public void AssignValues (List<ActionParameter> parameters)
		{
			menuName = AssignString (parameters, menuNameParameterID, menuName);
			label = AssignString (parameters, labelParameterID, label);
			// The line ID is resolved from the same parameter as the label text.
			lineID = AssignLineID (parameters, labelParameterID, lineID);

			// In each slot, a resolved variable parameter supplies the text first, and a string
			// parameter, if set, then overrides it. Component variables are resolved from their
			// constant IDs.
			for (int i=0; i<format.Length; i++)
			{
				GVar gVar = AssignVariable (parameters, formatVariableParameterID[i], null);
				if (gVar != null)
				{
					format[i] = gVar.GetValueString ();
				}

				format[i] = AssignString (parameters, formatStringParameterID[i], format[i]);

				componentVariables[i] = AssignComponent <Variables> (componentVariablesID[i], componentVariables[i]);
			}
			base.AssignValues (parameters);
		}
		
		
		override public float Run ()
		{
			MenuElement element = PlayerMenus.GetElementWithName (menuName, elementName);
			
			// Example: with formatCount 2, slot 0 a global integer holding 5 and slot 1 the fixed
			// string door, the label receives {"5", "door"} followed by eight nulls.
			if (formatCount > 0)
			{
				string[] formattedVariables = new string[maxFormats];

				for (int i = 0; i < formatCount; i++)
				{
					string formattedValue = string.Empty;

					if (formatFromVariable[i])
					{
						GVar tempVariable = null;

						switch (varLocation[i])
						{
							case VariableLocation.Global:
								tempVariable = GlobalVariables.GetVariable (formatVariableID[i]);
								break;

							case VariableLocation.Local:
								tempVariable = LocalVariables.GetVariable (formatVariableID[i]);
								break;
							case VariableLocation.Component:
								tempVariable = componentVariables[i].GetVariable (formatVariableID[i]);
								break;
						}

						if (tempVariable == null)
						{
							Debug.LogWarning (string.Format ("{0} Variable for formatting with id {1} not found.", varLocation[i], formatVariableID[i]));
						}
						else
						{
							// Only String and Integer variables yield text. Other types, or a
							// variable that isn't found, leave an empty string in the slot.
							if (tempVariable.type == VariableType.String)
							{
								formattedValue = tempVariable.TextValue;
							}
							else if (tempVariable.type == VariableType.Integer)
							{
								formattedValue = tempVariable.IntegerValue.ToString ();
							}
						}
					}
					else
					{
						formattedValue = format[i];
					}

					formattedVariables[i] = formattedValue;
				}

				SetLabel (element, label, formattedVariables);
			}
			else
			{
				SetLabel (element, label);
			}

			// The color is applied after the text, and only when changeColor is set.
			if (changeColor)
			{
				element.SetColor (newColor);
			}
			
			return 0f;
		}


		/// <summary>
		/// A label gets the text, the line ID, the format values (only when they are non-null) and
		/// an immediate text refresh. A button gets only the text and line ID. Other element types
		/// are left unchanged.
		/// </summary>
		private void SetLabel (MenuElement element, string label, string[] formattedVariables)
		{
			MenuLabel _menuLabel = element as MenuLabel;
			MenuButton _menuButton = element as MenuButton;

			if (_menuLabel != null)
			{
				_menuLabel.label = label;
				_menuLabel.lineID = lineID;
				if (formattedVariables != null)
				{
					_menuLabel.labelVariables = formattedVariables;
				}
				_menuLabel.UpdateLabelText (0);
			}

			else if (_menuButton != null)
			{
				_menuButton.label = label;
				_menuButton.lineID = lineID;
			}
		}


		private void SetLabel (MenuElement element, string label)
		{
			SetLabel (element, label, null);
		}
		
		
		/// <summary>
		/// Skipping applies the same change at once by running the action.
		/// </summary>
		override public void Skip ()
		{
			Run ();
		}


		/// <summary>
		/// The index is ignored, since the action has one translatable string.
		/// </summary>
		public string GetTranslatableString (int index)
		{
			return label;
		}


		public int GetTranslationID (int index)
		{
			return lineID;
		}

	}
	
}
