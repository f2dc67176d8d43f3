/*
 * Moves this object from one marker transform to another over MoveTime, interpolating position and
 * scale along their own curves, and serves as an IAnimatedObject for the pool. Restart picks a
 * direction (reversed at random when BothDirections is set), builds a Move, lets an optional
 * MoveVariation change it and resets the clock. Animate then steps the clock each frame until
 * ElapsedNormalized reaches 1, then hides the object. The clock is an ITime, frame-locked at
 * FrameRate or real-time when FrameRate is 0 or less. PreWarm moves the clock so a run can begin
 * partway through.
 */
using UnityEngine;
using System.Collections;

public class ObjectMoveToPoint : MonoBehaviour, IAnimatedObject
{
    public bool UseLocalPosition = true;
    public Transform StartPoint, EndPoint;
    public float MoveTime;
    public bool BothDirections = true;
    public bool ScaleTimeByStartScale = true;
    public int FrameRate = 10;

    public AnimationCurve MoveCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public AnimationCurve ScaleCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public MoveVariation MoveVariation;

    public bool IsAnimating { get; private set; }

    public float ElapsedNormalized
    {
        get
        {
            // The ratio of the unit vector's length to the start scale's length. A start scale of
            // (0.5,0.5,0.5) gives 2, and a negated x leaves it unchanged.
            float transformScale = Vector3.one.magnitude / currentMove.StartScale.magnitude;
            // Dividing by that ratio makes smaller starts slower. With MoveTime 4 and a ratio of
            // 2, the move reaches 1 only after 8 seconds of clock time.
            float normalized = (frameTime.Time / MoveTime) / (ScaleTimeByStartScale ? transformScale : 1);
            return normalized;
        }
    }

    private ITime frameTime;

    public struct Move
    {
        public Vector3 StartPosition;
        public Vector3 StartScale;
        public Vector3 EndPosition;
        public Vector3 EndScale;
    }

    private Move currentMove;

    public void Awake()
    {
        // A FrameRate of 0 or below picks the continuous clock; any positive value uses the
        // frame-locked one.
        if (FrameRate <= 0)
        {
            frameTime = new RealTime();
        }
        else
        {
            frameTime = new FrameLockedTime(FrameRate);
        }
    }

    public void PreWarm(float offsetNormalized)
    {
        Restart();
        // The offset passed is negative and scaled by MoveTime: 0.25 with MoveTime 4 gives -1.
        frameTime.SetOffsetStart(offsetNormalized * -MoveTime);
        UpdateTransform();
    }

    public void Restart()
    {
        // The integer Random.Range excludes its maximum, so this yields 0 or 1, giving an even
        // chance of a reverse run.
        bool flip = BothDirections && UnityEngine.Random.Range(0, 2) == 1;

        transform.localScale = transform.localScale.WithX(flip ? -1 : 1);

        if (flip)
        {
            // A reverse run swaps the endpoints and negates the x scales, so the sprite faces its
            // direction of travel.
            currentMove = new Move()
            {
                StartPosition = GetPosition(EndPoint),
                StartScale = FlipXScale(EndPoint.localScale),
                EndPosition = GetPosition(StartPoint),
                EndScale = FlipXScale(StartPoint.localScale)
            };
        }
        else
        {
            currentMove = new Move()
            {
                StartPosition = GetPosition(StartPoint),
                StartScale = StartPoint.localScale,
                EndPosition = GetPosition(EndPoint),
                EndScale = EndPoint.localScale
            };
        }

        // The variation runs after the direction is chosen, so it sees the final start and end.
        if (this.MoveVariation != null)
        {
            currentMove = this.MoveVariation.VariateMovement(currentMove);
        }

        // The clock is reset before UpdateTransform, so the object is placed at its start pose at
        // once.
        frameTime.Reset();

        UpdateTransform();
    }

    private Vector3 GetPosition(Transform t)
    {
        if (UseLocalPosition)
        {
            return t.localPosition;
        }
        return t.position;
    }

    private Vector3 FlipXScale(Vector3 scale)
    {
        return scale.WithX(-scale.x);
    }

    public void Hide()
    {
        IsAnimating = false;
        this.gameObject.SetActive(false);
    }

    public IEnumerator Animate()
    {
        this.gameObject.SetActive(true);
        IsAnimating = true;
        
        // Once ElapsedNormalized reaches 1, the run ends, the object is marked idle and it is
        // deactivated.
        while (ElapsedNormalized < 1)
        {
            frameTime.Update(0);
            UpdateTransform();
            yield return null;
        }
        IsAnimating = false;
        this.gameObject.SetActive(false);
    }

    private void UpdateTransform()
    {
        // Scale and position use separate curves, both read at the same normalized time.
        transform.localScale = Vector3.Lerp(currentMove.StartScale, currentMove.EndScale, ScaleCurve.Evaluate(ElapsedNormalized));
        var pos = Vector3.Lerp(currentMove.StartPosition, currentMove.EndPosition, MoveCurve.Evaluate(ElapsedNormalized));

        if (UseLocalPosition)
        {
            transform.localPosition = pos;
            return;
        }
        transform.position = pos;
    }
}
