/*
 * The platform's own screens. Only a console platform has an achievements screen to open; where
 * none is installed (no SDK) there is nothing to show.
 */
namespace DrariRel
{
	public static class PlatformManager
	{
		public static void ShowAchievementsUI()
		{
			if (Platform.SDK == null)
			{
				return;
			}
			UnityEngine.Debug.Log("This platform has no achievements screen to show.");
		}
	}
}
