using UnityEngine;
using System.Collections.Generic;
using System;

namespace AC
{
	/// <summary>
	/// This action Uses an inventory immediatly at a point, useful for if you want to apply an item directly onto
	/// a scene object, Like water on a dead plant.
	/// </summary>
	[System.Serializable]
	public class ActionUseInvInPlace : Action
	{
		/** The ID number that links the Hotspot component to this Action in a prefab. */
		public int constantID;
		/** The location in which the inventory item is selected */
		public Hotspot hotspot;
		protected Hotspot runtimeHotspot;


		public ActionUseInvInPlace()
		{
			this.isDisplayed = true;
		}


		public override ActionCategory category { get { return ActionCategory.Inventory; }}
		public override string title { get { return "Use item in Hotspot"; }}
		public override string description { get { return "Select an inventory item and use it immediately without adding it to the inventory."; }}


		public override void AssignValues (List<ActionParameter> parameters)
		{
			runtimeHotspot = AssignComponent<Hotspot> (parameters, -1, constantID, hotspot);
			base.AssignValues (parameters);
		}
		

		public override float Run ()
		{
			if (!isRunning)
			{
				isRunning = true;

				return 0.2f;
			}
			else
			{
				SelectHotspotInventoryItem ();
				isRunning = false;

				return 0f;
			}
		}


		private void SelectHotspotInventoryItem ()
		{
			if (runtimeHotspot != null)
			{
				ItemInHotspot _itemInHotspot = runtimeHotspot.GetComponentInParent <ItemInHotspot>();
				if (_itemInHotspot != null)
				{
					InvItem[] _items = KickStarter.inventoryManager.GetItemsInCategory (1);
					InvItem _item = (_itemInHotspot.itemID < _items.Length) ? _items[_itemInHotspot.itemID] : null;
					if (_item != null)
					{
						// Emulate hotspot click
						runtimeHotspot.TurnOff ();
						KickStarter.runtimeInventory.SelectItem (_item, SelectItemMode.Use);

						Menu _menu = PlayerMenus.GetMenuWithName ("Hotspot_MUSTBELAST");
						if (_menu)
						{
							_menu.ForceOff (true);
							KickStarter.playerInteraction.UpdateInteractionLabel ();
						}
					}
				}
			}

			KickStarter.playerCursor.DrawCursor ();
		}


		public override void Skip ()
		{
			SelectHotspotInventoryItem ();
		}

	}
}
