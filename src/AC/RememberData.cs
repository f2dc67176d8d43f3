namespace AC
{
	/**
	 * Stores data for a single instance of Remember.
	 * On save, a Remember component will compile values of its fields into an instance of RememberData and pass it onto the save system.
	 * RememberData instances are compiled into a static list when the game is saved, and written to file.
	 */
	[System.Serializable]
	public class RememberData
	{

		/** The gameobject's assigned constantID value */
		public int objectID;
		/** If True, then the instance (including its transform and children) shouldn't be saved */
		public bool savePrevented;

	}
}
