/*
 * Resolves a serialized component reference of type T, reusing the shared link fields and cache of
 * ConstantObject but adding a ConstantID lookup. Unlike the GameObject version, the cache is also
 * refreshed whenever the editor-linked Object differs from the cached component.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{

	/**
	 * A self-contained UnityEngine.Component reference.
	 * Can either point to a scene-based component or prefab, or a PersistentEngineID value.
	 */
	[System.Serializable]
	public class ConstantComponent<T> : ConstantObject<T> where T : Component
	{

		/** If True, then if Object is referencing a prefab, the returned component will always be that of the prefab (not the spawned instance) */
		[SerializeField] public bool forceConstantID;

		#region Constructors

		public ConstantComponent (bool forceConstantID = false) : base ()
		{
			this.forceConstantID = forceConstantID;
		}


		/// <summary>
		/// The base constructor copies Object, ConstantID and ParameterID, and this adds
		/// forceConstantID; RuntimeObject is not copied, so the copy starts with an empty cache.
		/// </summary>
		public ConstantComponent (ConstantComponent<T> toCopy) : base (toCopy)
		{
			this.forceConstantID = toCopy.forceConstantID;
		}


		#endregion


		/**
		 * <summary>Returns the linked UnityEngine component instance.
		 * This method should be used instead of querying the RuntimeObject property, to ensure that the correct object is found.
		 * Look-ups are based on the following order of importance:
		 * 
		 * - If a parameter ID is set, return parameter value
		 * - If a linked object (or prefab) is set, return that
		 * - If a constantID is set, return that
		 * 
		 * The returned component will be of type specified in the constructor's type <T>.
		 * </summary>
		 * <param name = "parameters">A list of available parameters. This only needs to be passed if the linked component was passed through a parameter.</param>
		 * <param name = "forceLoad">If True, the linked component will be retrieved from the scene, regardless of any cached reference.</param>
		 * <returns>An instance of class <T>, where <T> derives from UnityEngine.Component. If the linked component cannot be found, null will be returned instead</returns>
		 */
		public override T LoadRuntime (List<ActionParameter> parameters = null, bool forceLoad = false)
		{
			// The third condition replaces a stale cache when Object was reassigned after an
			// earlier load. If the resolved component is a different instance from Object, for
			// example a spawned copy of a linked prefab, this condition stays true and the lookup
			// runs again on every call.
			if (RuntimeObject == null || forceLoad || (Object != null && Object != RuntimeObject))
			{
				RuntimeObject = Action.AssignComponentStatic<T> (parameters, ParameterID, ConstantID, Object, true);
			}
			return RuntimeObject;
		}

	}

}
