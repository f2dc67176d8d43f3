/*
 * Changes the displayed label of an inventory item at runtime and exposes that label for
 * translation. AssignValues may replace the item ID, label and line ID from parameters; Run then
 * writes them onto the item. CreateNew_Relabel builds a configured instance from code.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{

	/** Renames an item in the inventory */
	[System.Serializable]
	public class ActionInventoryRelabel : Action, ITranslatable
	{
		
		public int invID;
		
		public int invParameterID = -1;

		public string newLabel;
		public int newLabelParameterID = -1;
		public int newLabelLineID = -1;
		
		private int invNumber;
		
		
		public ActionInventoryRelabel ()
		{
			this.isDisplayed = true;
		}
		
		
		public override ActionCategory category { get { return ActionCategory.Inventory; }}
		public override string title { get { return "Set label"; }}
		public override string description { get { return "Sets the label of an inventory item. Items are defined in the Inventory Manager."; }}
		
		
		public override void AssignValues (List<ActionParameter> parameters)
		{
			// Parameter values overwrite the serialized fields themselves, so Run and the
			// translation methods see the resolved values.
			invID = AssignInvItemID (parameters, invParameterID, invID);
			
			newLabel = AssignString (parameters, newLabelParameterID, newLabel);
			// The same parameter ID feeds both the text and its translation line ID, which keeps
			// them paired.
			newLabelLineID = AssignLineID (parameters, newLabelParameterID, newLabelLineID);
			
			base.AssignValues (parameters);
		}
		
		
		public override float Run ()
		{
			if (KickStarter.runtimeInventory)
			{
				InvItem item = KickStarter.runtimeInventory.GetItem (invID);
				// If no item with this ID is in the runtime inventory, nothing is changed.
				if (item == null) return 0f;
				item.altLabel = newLabel;
				item.lineID = newLabelLineID;
				item.ForceAltLabelUntilSettingNextLineID = false;
			}
			
			return 0f;
		}


		public static ActionInventoryRelabel CreateNew_Relabel (int itemID, string newLabel, int translationID = -1)
		{
			ActionInventoryRelabel newAction = ScriptableObject.CreateInstance <ActionInventoryRelabel>();
			newAction.invID = itemID;
			newAction.newLabel = newLabel;
			newAction.newLabelLineID = translationID;
			return newAction;
		}


		/// <summary>
		/// There is only one translatable string, so index is ignored here and in GetTranslationID.
		/// </summary>
		public string GetTranslatableString (int index)
		{
			return newLabel;
		}


		public int GetTranslationID (int index)
		{
			return newLabelLineID;
		}
	}
	
}
