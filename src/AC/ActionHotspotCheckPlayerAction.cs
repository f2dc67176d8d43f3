/*
 * Branches an ActionList on the PlayerAction set on one of a Hotspot's use or inventory buttons.
 * Flow goes to the output socket whose index equals that enum value. AssignValues resolves the
 * Hotspot from a parameter or constant ID first, so End reads runtimeHotspot rather than the
 * serialized field. Run does no work and returns at once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{

	/** Check current player action, used for Hotspots */
	[System.Serializable]
	public class ActionHotspotCheckPlayerAction : ActionCheckMultiple
	{
		
		public int constantID = 0;
		public Hotspot hotspot;
		protected Hotspot runtimeHotspot;
		public CursorIcon icon;
		public InteractionType interactionType;
		public int invID;
		
		public int parameterID = -1;
		
		public ActionHotspotCheckPlayerAction ()
		{
			this.isDisplayed = true;
		}
		
		
		public override ActionCategory category { get { return ActionCategory.Hotspot; }}
		public override string title { get { return "Check player action"; }}
		public override string description { get { return "Branches execution based on current player action."; }}
		
		
		public override void AssignValues (List<ActionParameter> parameters)
		{
			runtimeHotspot = AssignComponent <Hotspot> (parameters, parameterID, constantID, hotspot);
			
			base.AssignValues (parameters);
		}
		
		
		public override float Run ()
		{
			return 0f;
		}


		public override ActionEnd End (List<Action> actions)
		{
			// Any interaction type other than Use or Inventory keeps DoNothing, so flow takes that
			// value's socket.
			PlayerAction result = PlayerAction.DoNothing;
			switch (interactionType)
			{
				case InteractionType.Use:
					result = runtimeHotspot.GetFirstUseButton ().playerAction;
					break;
				
				case InteractionType.Inventory:
					// An invID past the end of invButtons, e.g. 3 with a list of two buttons,
					// falls back to the unhandled-inventory button.
					if (invID >= runtimeHotspot.invButtons.Count)
					{
						result = runtimeHotspot.unhandledInvButton.playerAction;
					}
					else
					{
						result = runtimeHotspot.invButtons[invID].playerAction;
					}
					break;
					
				default:
					break;
			}
			
			// The PlayerAction value is cast to an int and used directly as the socket index.
			return ProcessResult ((int) result, actions);
		}
		
	}
	
}
