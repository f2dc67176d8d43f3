/*
 * Holds a reference to an ActionList that can be scene-based, asset-based or both, and sends
 * loading, running, status checks and stopping to whichever one is connected. Every member except
 * Stop tests the scene reference first and uses the asset only when no scene list is connected.
 * Running and stopping go through the scene or asset managers on KickStarter, depending on which
 * reference is used. When neither reference is connected, calls do nothing or return false or
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{
	/**
	 * A data container that allows an ActionList (either scene-based or an asset) to be referenced.
	 * Note that scene-based ActionLists will always be prioritised.
	 */
	[System.Serializable]
	public class ConstantActionList
	{
		/** The scene-based ActionList reference. */
		public ConstantComponent<ActionList> SceneAL = new ConstantComponent<ActionList> (false);
		/** The asset-based ActionList reference. */
		public ConstantObject<ActionListAsset> AssetAL = new ConstantObject<ActionListAsset> ();

		/** If True, then runtime instances of the ActionList can be run simultaneously. */
		public bool canRunMultipleInstances
		{
			get
			{
				// A connected scene list always reports false, even when an asset is also
				// connected.
				if (SceneAL.HasConnection)
				{
					return false;
				}

				if (AssetAL.HasConnection)
				{
					ActionListAsset actionListAsset = AssetAL.LoadRuntime ();
					return actionListAsset.canRunMultipleInstances;
				}

				return false;
			}
		}


		/** A default Constructor. */
		public ConstantActionList ()
		{}


		/**
		 * A copy constructor.
		 * @param toCopy The ConstantActionList to copy from
		 */
		public ConstantActionList (ConstantActionList toCopy)
		{
			// Each reference is rebuilt from the source's, so the copy holds its own wrapper
			// objects rather than sharing those of toCopy.
			SceneAL = new ConstantComponent<ActionList> (toCopy.SceneAL);
			AssetAL = new ConstantObject<ActionListAsset> (toCopy.AssetAL);
		}


		/**
		 * Gets a runtime instance of the underlying ActionList.
		 * @param parameters An optional List of ActionParameters to pass to the ActionList instance on start-up
		 * @return An interfacing to the runtime instance of the ActionList
		 */
		public IActionList LoadRuntime (List<ActionParameter> parameters = null)
		{
			if (SceneAL.HasConnection)
			{
				return SceneAL.LoadRuntime (parameters);
			}
			
			if (AssetAL.HasConnection)
			{
				return AssetAL.LoadRuntime (parameters);
			}
			// This is reached only when neither reference is connected, so callers must handle
			// null.
			return null;
		}


		/** True if either ActionList type has a connected instance. */
		public bool HasConnectedAL
		{
			get
			{
				if (SceneAL.HasConnection || AssetAL.HasConnection)
				{
					return true;
				}

				return false;
			}
		}


		/** Runs the underlying ActionList (if it has a connected instance). */
		public void Run ()
		{
			Run (-1, 0);
		}


		/**
		 * Runs the underlying ActionList with an assigned ActionParameter value.
		 * @param parameterID The ID number of the ActionParameter to assign
		 * @param parameterValue The value to assign the ActionParameter
		 */
		public void Run (int parameterID, int parameterValue)
		{
			if (SceneAL.HasConnection)
			{
				// Scene lists start through Interact on the loaded instance, and the return keeps
				// the asset from also running.
				SceneAL.LoadRuntime ().Interact (parameterID, parameterValue);
				return;
			}
			
			if (AssetAL.HasConnection)
			{
				AdvGame.RunActionListAsset (AssetAL.LoadRuntime (), parameterID, parameterValue);
			}
		}


		/** Checks if the underlying ActionList (if connected) is running. */
		public bool IsRunning ()
		{
			if (SceneAL.HasConnection)
			{
				return KickStarter.actionListManager.IsListRunning (SceneAL.LoadRuntime ());
			}

			// The asset is checked against the asset manager, not the scene list manager used
			// above.
			if (AssetAL.HasConnection && KickStarter.actionListAssetManager.IsListRunning (AssetAL.LoadRuntime ()))
			{
				return true;
			}
			return false;
		}


		/** Ends the underlying ActionList (if it has a connected instance). */
		public void Stop ()
		{
			// Unlike the other members, this does not return after the scene branch, so when both
			// references are connected, both lists are ended.
			if (SceneAL.HasConnection)
			{
				KickStarter.actionListManager.EndList (SceneAL.LoadRuntime ());
			}

			if (AssetAL.HasConnection)
			{
				KickStarter.actionListAssetManager.EndAssetList (AssetAL.LoadRuntime ());
			}
		}
		
	}

}
