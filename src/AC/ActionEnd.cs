/*
 * Records where flow goes once a step finishes: stop, continue to the next step in the list, skip
 * to a chosen step, or hand over to a scene sequence or a stored sequence. Each constructor fills
 * in one kind of target, and GetConnectedAction resolves the continue and skip cases against the
 * step list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{

	/**
	 * Data container for what the next Action should be.
	 */
	[System.Serializable]
	public class ActionEnd
	{
		
		/** The ResultAction to perform next.  Stop and Continue are self-explanatory; Skip relies on the skipAction integer for where to skip to */
		public ResultAction resultAction = ResultAction.Stop;
		/** The index of the Action to run next, if resultAction = ResultAction.Skip */
		public int skipAction;
		/** The Action to run next, if resultAction = ResultAction.Skip.  This serves a similar function to skipAction, but stores a reference to the Action itself. */
		public Action skipActionActual;
		/** The Cutscene to run next */
		public Cutscene linkedCutscene;
		/** The ActionListAsset to run next */
		public ActionListAsset linkedAsset;
		public bool enabled = true;
		
		
		/**
		 * The default Constructor.
		 */
		public ActionEnd ()
		{
			resultAction = ResultAction.Stop;
			// -1 marks that no skip index is set.
			skipAction = -1;
			skipActionActual = null;
			linkedCutscene = null;
			linkedAsset = null;
		}


		/**
		 * A data copy constructor
		 * @param _actionEnd The object to copy
		 */
		public ActionEnd (ActionEnd _actionEnd)
		{
			resultAction = _actionEnd.resultAction;
			skipAction = _actionEnd.skipAction;
			skipActionActual = _actionEnd.skipActionActual;
			linkedCutscene = _actionEnd.linkedCutscene;
			linkedAsset = _actionEnd.linkedAsset;
			enabled = _actionEnd.enabled;
		}
		
		
		/**
		 * A Constructor that sets the object's resultAction to continue to another Action.
		 * @param actionAfter The Action to run next
		 * @param actions The List of Actions that the object resides in
		 */
		public ActionEnd (Action actionAfter, List<Action> actions)
		{
			resultAction = ResultAction.Skip;
			skipActionActual = actionAfter;
			// Both the reference and its index are stored; IndexOf gives -1 if actionAfter is not
			// in actions.
			skipAction = actions.IndexOf (actionAfter);
		}


		/**
		 * A Constructor that sets the Cutscene to run next.
		 * @param cutsceneAfter The Cutscene to run next
		 */
		public ActionEnd (Cutscene cutsceneAfter)
		{
			// resultAction keeps its Stop initializer here.
			linkedCutscene = cutsceneAfter;
		}


		/**
		 * A Constructor that sets the ActionListAsset to run next.
		 * @param actionListAssetAfter The ActionListAsset to run next
		 */
		public ActionEnd (ActionListAsset actionListAssetAfter)
		{
			linkedAsset = actionListAssetAfter;
		}


		public Action GetConnectedAction (Action current, List<Action> actions)
		{
			// If current is not in the list, i is -1, so Continue returns actions[0] whenever the
			// list is not empty; on the last step (i = Count-1) it falls through to null.
			int i = actions.IndexOf (current);

			if (resultAction == ResultAction.Continue && i < actions.Count-1)
			{
				return actions[i+1];
			}

			if (resultAction == ResultAction.Skip)
			{
				// Skip follows the stored reference, not skipAction; Stop, and links to a scene
				// sequence or stored sequence, all give null.
				return skipActionActual;
			}

			return null;
		}

	}

}
