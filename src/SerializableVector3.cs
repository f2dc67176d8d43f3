/*
 * A vector the save system can serialise (public fields).
 */
using UnityEngine;

[System.Serializable]
public struct SerializableVector3
{
	public float x;
	public float y;
	public float z;

	public SerializableVector3(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	/// <summary>
	/// A Vector2 becomes z = 0 and converting back drops z, so a Vector2 comes back unchanged; both
	/// casts must be written out.
	/// </summary>
	public static explicit operator SerializableVector3(Vector2 v)
	{
		return new SerializableVector3(v.x, v.y, 0f);
	}

	public static explicit operator Vector2(SerializableVector3 v)
	{
		return new Vector2(v.x, v.y);
	}
}
