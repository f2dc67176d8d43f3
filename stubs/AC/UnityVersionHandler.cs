// Stand-in for Adventure Creator's UnityVersionHandler: the engine calls that AC wraps (AC stand-in; see README).
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AC
{
	public static partial class UnityVersionHandler
	{
		public static void SetCursorVisibility (bool state)
		{
			Cursor.visible = state;
		}

		public static LocalVariables GetLocalVariablesOfGameObject (GameObject gameObject)
		{
			return gameObject != null ? KickStarter.localVariables : null;
		}

		public static string GetCurrentSceneName ()
		{
			return SceneManager.GetActiveScene ().name;
		}
	}
}
