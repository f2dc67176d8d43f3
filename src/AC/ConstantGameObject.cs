/*
 * Resolves a serialized GameObject reference into a scene object and caches it in RuntimeObject,
 * so later reads, including Name, reuse the cached object until a forced reload.
 */
using UnityEngine;
using System.Collections.Generic;
namespace AC
{
/**
	 * A self-contained GameObject reference.
	 * Can either point to a scene-based GameObject or a PersistentEngineID value.
*/
	[System.Serializable]
	public class ConstantGameObject : ConstantObject<GameObject>
	{
		/** The name of the linked GameObject */
		public string Name
		{
			get
			{
				// Name passes no parameter list, so it relies on whatever LoadRuntime can resolve
				// without parameters or has already cached.
				GameObject go = LoadRuntime ();
				if (go != null)
				{
					return go.name;
				}
				// An unresolved reference gives an empty name rather than null.
				return "";
			}
		}

		/**
	 * Returns the linked GameObject in the scene.
	 * This method should be used instead of querying the RuntimeObject property, to ensure that the correct object is found.
	 * Look-ups are based on the following order of importance:
	 * 
	 * - If a parameter ID is set, return that
	 * - If a linked object (or prefab) is set, return that
	 * - If a constantID is set, return that
	 * 
	 * If no reference exists, null will be returned instead.
	 */
		public override GameObject LoadRuntime (List<ActionParameter> parameters = null, bool forceLoad = false)
		{
			// Once an object is cached, later changes to the serialized fields are ignored here
			// unless forceLoad is passed.
			if (RuntimeObject == null || forceLoad)
			{
				RuntimeObject = Action.AssignGameObjectStatic (parameters, ParameterID, ConstantID, Object);
			}
			return RuntimeObject;
		}
	}
}
