/*
 * Fills a runtime copy of a sequence: it records the source, copies its settings and parameters,
 * then replaces its own steps with new instances of the source's steps.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{
	public class SceneRuntimeActionList : ActionList {
		public ActionList sourceAL;

		public void CopyFrom(ActionList source)
		{
			sourceAL = source;
			runAsDuplicate = source.runAsDuplicate;
			isDuplicateCopy = true;

			useParameters = source.useParameters;
			// The list is always rebuilt, so it stays empty when parameters are off or missing.
			parameters = new List<ActionParameter>();
			
			if (useParameters && source.parameters != null)
			{
				foreach (ActionParameter parameter in source.parameters)
				{
					parameters.Add (new ActionParameter(parameter, true));
				}
			}

			unfreezePauseMenus = source.unfreezePauseMenus;
			runWhilePaused = source.runWhilePaused;
			actionListType = source.actionListType;

			// Only gameplay-pausing sequences keep the source's skip setting.
			if (source.actionListType == ActionListType.PauseGameplay)
			{
				isSkippable = source.isSkippable;
			}
			else
			{
				isSkippable = false;
			}

			actions.Clear ();
			foreach (Action action in source.actions) {
				Action a = Instantiate (action);
				// Unity adds "(Clone)" to instantiated names; stripping it keeps each step named
				// as in the source.
				a.name = a.name.Replace ("(Clone)", string.Empty);
				actions.Add (a);
			}
		}
	}
}
