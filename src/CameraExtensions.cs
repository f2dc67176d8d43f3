/*
 * Turns a character facing into the look vector AC characters take, on the 2D x-y plane.
 */
using AC;
using UnityEngine;

public static class CameraExtensions
{
	public static Vector3 GetLookVector(this CharDirection direction)
	{
		switch (direction)
		{
			case CharDirection.Up: return Vector3.up;
			case CharDirection.Left: return Vector3.left;
			case CharDirection.Right: return Vector3.right;
			case CharDirection.UpLeft: return new Vector3(-1f, 1f, 0f).normalized;
			case CharDirection.UpRight: return new Vector3(1f, 1f, 0f).normalized;
			case CharDirection.DownLeft: return new Vector3(-1f, -1f, 0f).normalized;
			case CharDirection.DownRight: return new Vector3(1f, -1f, 0f).normalized;
			default: return Vector3.down;
		}
	}
}
