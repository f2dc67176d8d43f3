/*
 * Declares a MonoBehaviour with no fields or methods, so attaching it adds no behaviour of its
 * own.
 */
using UnityEngine;

namespace AC
{
	public class AdditiveHole : MonoBehaviour
	{
	}
}
