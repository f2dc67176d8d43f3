/*
 * Holds one speed curve per compass facing and samples the curve matching a facing suffix at a
 * given time.
 */
using UnityEngine;

namespace AC
{
	[System.Serializable]
	[CreateAssetMenu(fileName = "MovementSpeedCurves", menuName = "Adventure Creator/Movement Speed Curves")]
	public class MovementSpeedCurves : ScriptableObject {
		public AnimationCurve N;
		public AnimationCurve NE;
		public AnimationCurve E;
		public AnimationCurve SE;
		public AnimationCurve S;
		public AnimationCurve SW;
		public AnimationCurve W;
		public AnimationCurve NW;

		public float GetSpeed(float time, string direction)
		{
			switch (direction)
			{
				// U maps to N, R to E, D to S and L to W, and diagonals combine two of these.
				case "U": return N.Evaluate(time);
				case "UR": return NE.Evaluate(time);
				case "R": return E.Evaluate(time);
				case "DR": return SE.Evaluate(time);
				case "D": return S.Evaluate(time);
				case "DL": return SW.Evaluate(time);
				case "L": return W.Evaluate(time);
				case "UL": return NW.Evaluate(time);
			}

			// Unmatched suffixes give a fixed speed of 1.
			return 1;
		}
	}
}
