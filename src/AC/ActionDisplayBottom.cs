using UnityEngine;

namespace AC
{
	/** Shows text in the DisplayBottom menu; DisplayColor is the colour such text is shown in. */
	[System.Serializable]
	public class ActionDisplayBottom : Action
	{
		public static Color DisplayColor = Color.white;
	}
}
