/*
 * Freezes a character's scale and the sorting of its child sorting component. Unlock releases both
 * and immediately calls their update methods, so the current values are applied again.
 */
using UnityEngine;
using AC;

[RequireComponent(typeof(Char))]
public class LockSpriteDepth : MonoBehaviour
{

	private Char character;
	private FollowSortingMap followSorting;

	void Awake()
	{
		character = GetComponent<Char>();
		followSorting = GetComponentInChildren<FollowSortingMap>();
	}

	public void Lock()
	{
		character.lockScale = true;
		followSorting.lockSorting = true;
	}

	public void Unlock()
	{
		character.lockScale = false;
		character.UpdateScale();

		followSorting.lockSorting = false;
		followSorting.UpdateRenderers();
	}

}
