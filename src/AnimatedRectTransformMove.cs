/*
 * Slides a UI element between the anchored position it has at Awake and the anchored position of
 * EndPosition. MoveIn returns it to the Awake position and MoveOut sends it to EndPosition. Both
 * set the shared start and target fields, stop any running move, and then either start the Move
 * coroutine or snap into place when the component is inactive. Move eases the element along the
 * line from start to target over MoveTime seconds.
 */
using System.Collections;
using UnityEngine;

public class AnimatedRectTransformMove : MonoBehaviour
{
	public RectTransform TargetTransform;
	public float MoveTime;
	public RectTransform EndPosition;
	/// <summary>
	/// Endpoints of the current move. They are written by MoveIn or MoveOut just before Move
	/// starts, and Move reads them when it begins.
	/// </summary>
	Vector2 start, target;
	/// <summary>
	/// The resting position, captured once in Awake. MoveIn aims for this point, so moving
	/// TargetTransform elsewhere before Awake changes where "in" ends.
	/// </summary>
	Vector2 startPosition;
	Coroutine moveRoutine; // We need to keep track of this so we can disable it if we're already moving

	void Awake()
	{
		startPosition = TargetTransform.anchoredPosition;
	}

	public void MoveIn(float fadeInTime = 0f)
	{
		SetMoveTime(fadeInTime);

		start = EndPosition.anchoredPosition;
		target = startPosition;

		StopMove();
		// Unity cannot start a coroutine on an inactive object, so an inactive component jumps
		// straight to the end position instead.
		if (isActiveAndEnabled)
		{
			moveRoutine = StartCoroutine(Move());
		}
		else
		{
			MoveInInstant();
		}
	}

	public void MoveInInstant()
	{
		StopMove();
		TargetTransform.anchoredPosition = startPosition;
	}

	/// <summary>
	/// Mirror of MoveIn: start is the Awake position and target is EndPosition. EndPosition is read
	/// at call time, so moving it later affects only later moves.
	/// </summary>
	public void MoveOut(float fadeOutTime = 0f)
	{
		SetMoveTime(fadeOutTime);

		start = startPosition;
		target = EndPosition.anchoredPosition;

		StopMove();
		if (isActiveAndEnabled)
		{
			moveRoutine = StartCoroutine(Move());
		}
		else
		{
			MoveOutInstant();
		}
	}

	public void MoveOutInstant()
	{
		StopMove();
		TargetTransform.anchoredPosition = EndPosition.anchoredPosition;
	}

	/// <summary>
	/// A zero argument, as with the default parameters, keeps the current MoveTime. Any other value
	/// replaces MoveTime for every later move too. For example, MoveOut(0.5f) followed by MoveIn()
	/// runs both moves over 0.5 seconds.
	/// </summary>
	void SetMoveTime(float newMoveTime)
	{
		if (!Mathf.Approximately(newMoveTime, 0f))
		{
			MoveTime = newMoveTime;
		}
	}

	IEnumerator Move()
	{
		Vector2 deltaVector = target - start;
		var startTime = Time.time;
		// Turns the element's current distance from start into seconds already spent, so an
		// interrupted move resumes rather than restarting. For example, with 100 units between
		// start and target, the element 40 units from start and MoveTime 2, alreadyElapsed is 0.8,
		// and progress begins at 0.4.
		var alreadyElapsed = (TargetTransform.anchoredPosition - start).magnitude / deltaVector.magnitude * MoveTime; // Used if we're already part way through the move

		// Progress is linear in time. Only the applied offset is shaped by
		// Utility.DoubleSmoothStep01.
		while (GetProgressNormalized() <= 1)
		{
			TargetTransform.anchoredPosition = start + deltaVector * Utility.DoubleSmoothStep01(GetProgressNormalized());
			yield return null;
		}

		// The last frame can stop short of progress 1, so the element is snapped exactly onto
		// target once the loop ends.
		TargetTransform.anchoredPosition = target;
		moveRoutine = null;

		// The local function captures startTime and alreadyElapsed, so it measures from this
		// coroutine's own start.
		float GetProgressNormalized() => (Time.time - startTime + alreadyElapsed) / MoveTime;
	}

	public void StopMove()
	{
		if (moveRoutine != null)
		{
			StopCoroutine(moveRoutine);
		}
	}
}
