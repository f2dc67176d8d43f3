/*
 * Plays a footstep animation at a given position, using whichever animation set the footstep
 * triggers last assigned to this character, and does nothing without data or clips.
 */
using UnityEngine;

public class CharacterFootstepAnimations : MonoBehaviour
{
	public FootstepAnimationsData AnimationsData { get; set; }

	public void PlayFootstep(Vector3 position)
	{
		if (AnimationsData == null || AnimationsData.Animations.Length == 0)
		{
			return;
		}

		FootstepAnimationsPool.Play(position, AnimationsData);
	}
}
