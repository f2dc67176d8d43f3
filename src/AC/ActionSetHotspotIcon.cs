/*
 * Sets the sprite a hotspot shows for controller aiming: AssignValues resolves the hotspot, and
 * Run writes the icon onto it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{

	public class ActionSetHotspotIcon : Action
	{

		public Hotspot hotspot;
		public Hotspot runtimeHotspot;
		public Sprite icon;
		
		/// <summary>
		/// Passed to AssignComponent with hotspot as the fallback; no parameter is used (-1).
		/// </summary>
		public int constantID = -1;


		public ActionSetHotspotIcon ()
		{
			this.isDisplayed = true;
		}


		public override ActionCategory category
		{ 
			get { return ActionCategory.Hotspot; }
		}


		public override string title
		{
			get { return "Change Controller Icon"; }
		}
		
		
		public override string description
		{
			get { return "Changes the icon used for controller aiming."; }
		}


		override public void AssignValues (List<ActionParameter> parameters)
		{
			runtimeHotspot = AssignComponent <Hotspot> (parameters, -1, constantID, hotspot, true);
			
			base.AssignValues (parameters);
		}


		override public float Run ()
		{
			if (runtimeHotspot != null)
			{
				// The icon is written as it is, so a null icon is stored as null.
				runtimeHotspot.customControllerIcon = icon;
			}
			// The returned delay comes from the base Action.
			return base.Run ();
		}

	}

}
