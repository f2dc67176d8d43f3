/*
 * Each physics step, moves ObjectFollowing and the ConnectedToMove transforms along x toward a
 * smoothed copy of the Target's position. A move that would leave the LimitLow/LimitHigh range is
 * dropped. Action lists fire when movement starts, when it stops, and when a limit is first hit.
 * TeleportToTarget snaps everything into place with no smoothing. Start records the offset, if one
 * is kept, before teleporting, because the teleport applies it.
 */
using AC;
using UnityEngine;

public class DelayedFollow : MonoBehaviour
{
    public Transform ObjectFollowing;
    public Transform Target;
    public bool KeepInitialOffset;
    public Transform[] ConnectedToMove;
    public float MaxDistance = 1f;
    [Range(0.7f, 0.999f)] public float Delay = 0.9f;
    public Transform LimitLow;
    public Transform LimitHigh;
    public CallAL OnHitLimit;
    public CallAL OnStartMoving;
    public CallAL OnStopMoving;

    /// <summary>
    /// Starting true means a limit isn't reported until at least one move has succeeded; after
    /// loading it is set back to true for the same reason.
    /// </summary>
    private bool previouslyHitLimit = true;
    private Vector3 targetPosition;
    private Vector3 offset;
    private bool isMoving;
    /// <summary>
    /// A step no longer than this counts as stopped.
    /// </summary>
    public float movementThreshold;

    private void Start()
    {
        if (KeepInitialOffset)
        {
            // Stored as Target minus follower, so the follower settles this far from the Target.
            offset = Target.position - ObjectFollowing.position;
        }
        
        TeleportToTarget();
    }

    private void OnEnable()
    {
        KickStarter.eventManager.OnFinishLoading += ResetLimitHit;
    }

    private void OnDisable()
    {
        KickStarter.eventManager.OnFinishLoading -= ResetLimitHit;
    }

    private void ResetLimitHit()
    {
        previouslyHitLimit = true;
    }

    private void FixedUpdate()
    {
        if (!Target)
        {
            return;
        }

        // Exponential smoothing: with Delay 0.9, each step closes 10% of the remaining gap, e.g. 0
        // toward 10 goes 1, 1.9, 2.71 and so on.
        targetPosition = targetPosition * Delay + Target.position * (1f - Delay);

        Vector3 move = GetMove(targetPosition, ObjectFollowing.position, MaxDistance);

        // A move that would cross a limit is discarded whole rather than clamped, so the follower
        // can stop short of the limit.
        if (IsValidMove(move))
        {
            PerformMove(move);

            if (move.magnitude <= movementThreshold)
            {
                if (isMoving)
                {
                    OnStopMoving?.Call();
                    isMoving = false;
                }
            }
            else
            {
                if (!isMoving)
                {
                    isMoving = true;
                    OnStartMoving?.Call();
                }
            }
        }
        else
        {
            // Fires once per contact; the flag resets only after a later successful move.
            if (!previouslyHitLimit)
            {
                CallHitLimit();
            }

            if (isMoving)
            {
                OnStopMoving?.Call();
                isMoving = false;
            }
        }
    }

    private bool IsValidMove(Vector3 move)
    {
        bool result = true;
        
        // This local hides the smoothed-target field and holds where the follower would end up.
        Vector3 targetPosition = ObjectFollowing.position + move;
        if (LimitLow)
        {
            result &= targetPosition.x >= LimitLow.position.x;
        }

        if (LimitHigh)
        {
            result &= targetPosition.x <= LimitHigh.position.x;
        }
        
        return result;
    }

    private Vector3 GetMove(Vector3 target, Vector3 currentPosition, float maxDistance)
    {
        float distanceToTarget = target.x - (currentPosition.x + offset.x);
        // Steps shrink quadratically near the target: with MaxDistance 1, a gap of 0.5 moves 0.25,
        // while a gap of 1 or more is covered in one step.
        return new Vector3(distanceToTarget * Mathf.Min(Mathf.Abs(distanceToTarget) / maxDistance, 1f), 0f, 0f);
    }

    private void PerformMove(Vector3 move)
    {
        previouslyHitLimit = false;
        ObjectFollowing.position += move;

        foreach (Transform transformToMove in ConnectedToMove)
        {
            transformToMove.position += move;
        }
    }

    public void TeleportToTarget()
    {
        // Resetting the smoothed point stops the next FixedUpdate from gliding back from the old
        // position.
        targetPosition = Target.position;

        float minX = LimitLow ? LimitLow.position.x : float.MinValue;
        float maxX = LimitHigh ? LimitHigh.position.x : float.MaxValue;
        Vector3 clampedTarget = targetPosition.WithX(Mathf.Clamp(targetPosition.x - offset.x, minX, maxX));

        // The connected transforms move before the follower, because their offsets are measured
        // from the follower's old position.
        foreach (Transform transformToMove in ConnectedToMove)
        {
            Vector3 offset = transformToMove.position - ObjectFollowing.position;
            transformToMove.position = transformToMove.position.WithX(clampedTarget.x + offset.x);
        }

        ObjectFollowing.position = ObjectFollowing.position.WithX(clampedTarget.x);
    }

    private void CallHitLimit()
    {
        previouslyHitLimit = true;
        OnHitLimit?.Call("Delayed follow hit limit.");
    }
}
