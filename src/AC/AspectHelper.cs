/*
 * Tests the current 2D camera aspect ratio against common screen shapes. It holds constants for
 * 16:9, 16:10, 4:3 and 21:9, a general comparison method, and a shortcut for 16:9.
 */
using UnityEngine;
using UnityEngine.U2D;

namespace AC
{
	[RequireComponent(typeof(Camera))]
	[RequireComponent(typeof(PixelPerfectCamera))]
	[HelpURL("https://www.adventurecreator.org/scripting-guide/class_a_c_1_1_game_camera2_d.html")]
	public static class AspectHelper
	{
		public const float Aspect16by9 = 16.0f / 9.0f;
		public const float Aspect16by10 = 1.6f;
		public const float Aspect4by3 = 4.0f / 3.0f;
		public const float Aspect21by9 = 21.0f / 9.0f;

		/// <summary>
		/// Compares CustomCamera2D.GetAspectRatio with the given ratio using
		/// Utility.FastFloatApproximate and a tolerance of 0.01.
		/// </summary>
		public static bool IsAspect(float _AspectCompare)
        {
			return Utility.FastFloatApproximate(CustomCamera2D.GetAspectRatio(), _AspectCompare, 0.01f);
		}

		public static bool IsAspect16by9()
        {
			return IsAspect(Aspect16by9);
        }
    }



}
