/*
 * Holds a serialized link to any UnityEngine.Object as three alternatives: an editor-assigned
 * Object, a ConstantID and an action-parameter ID, plus a runtime cache kept in an auto-property
 * that Unity does not serialize. LoadRuntime fills that cache on first use, and subclasses
 * override it to add their own lookup rules. Callers should read through LoadRuntime rather than
 * RuntimeObject directly.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{

	/**
	 * A self-contained UnityEngine.Object reference.
	 * Can either point to a scene- or non-scene asset, or a PersistentEngineID value.
	 */
	[System.Serializable]
	public class ConstantObject<T> : object where T : Object
	{

		#region Variables

		/** The Object linked in the editor, if not empty*/
		public T Object;
		/** The ID number of the linked Object, as set by the PersistentEngine when the game begins, if Object is empty */
		public int ConstantID = 0;
		/** The ID number of an action parameter to reference for this value */
		public int ParameterID = -1;

		#endregion


		#region Constructors

		public ConstantObject () { }


		/// <summary>
		/// Copies only the three serialized link fields; the copy's RuntimeObject starts null, so
		/// it resolves on its own at its first LoadRuntime.
		/// </summary>
		public ConstantObject (ConstantObject<T> toCopy)
		{
			this.Object = toCopy.Object;
			this.ConstantID = toCopy.ConstantID;
			this.ParameterID = toCopy.ParameterID;
		}

		#endregion


		/** The linked Object in the scene */
		public T RuntimeObject { get; set; }

		/** True if the object is linked to something */
		public bool HasConnection
		{
			get
			{
				// 0 and -1 are the unset values of ConstantID and ParameterID, so a
				// default-constructed instance reports no connection; any one of the three being
				// set is enough.
				if (Object != null || ConstantID != 0 || ParameterID != -1)
				{
					return true;
				}
				return false;
			}
		}


		/**
	 * <summary>Returns the linked UnityEngine.Object in the scene.
	 * This method should be used instead of querying the RuntimeObject property, to ensure that the correct object is found.
	 * Look-ups are based on the following order of importance:
	 * 
	 * - If a parameter ID is set, return that
	 * - If a linked object is set, return that
	 * 
	 * The returned object will be of type specified in the constructor's type <T>.
	 * </summary>
	 * <param name = "parameters">A list of available parameters. This only needs to be passed if the linked object was passed through a parameter.</param>
	 * <param name = "forceLoad">If True, the linked object will be retrieved from the scene, regardless of any cached reference.</param>
	 * <returns>An instance of class <T>. If the linked object cannot be found, null will be returned instead</returns>
	*/
		public virtual T LoadRuntime (List<ActionParameter> parameters = null, bool forceLoad = false)
		{
			// This base lookup does not pass ConstantID, so it resolves only through a parameter
			// or the linked Object. A null result leaves the cache null, and the next call tries
			// again.
			if (RuntimeObject == null || forceLoad)
			{
				RuntimeObject = Action.AssignObjectStatic<T> (parameters, ParameterID, Object);
			}
			return RuntimeObject;
		}
	}

}
