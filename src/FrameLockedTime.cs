/*
 * Clocks that animations read instead of Time.time. Each counts game time from its creation or
 * last Reset; SetOffsetStart moves the start (a negative offset starts part way through), and
 * Update(offset) adds a lasting offset. FrameLockedTime only moves in whole steps of 1/fps, so
 * animations driven by it run at that frame rate.
 */
public interface ITime
{
	float Time { get; }
	float Update(float offset);
	void Reset();
	void SetOffsetStart(float offset);
}

public class RealTime : ITime
{
	private float startTime;
	private float startOffset;
	private float offset;

	protected float RawTime => UnityEngine.Time.time - startTime - startOffset + offset;

	public virtual float Time => RawTime;

	public RealTime()
	{
		Reset();
	}

	public virtual float Update(float offset = 0f)
	{
		this.offset += offset;
		return Time;
	}

	public virtual void Reset()
	{
		startTime = UnityEngine.Time.time;
		startOffset = 0f;
		offset = 0f;
	}

	public void SetOffsetStart(float offset)
	{
		startOffset = offset;
	}
}

public class FrameLockedTime : RealTime
{
	private readonly int fps;
	private int lastFrame;

	public bool FrameChanged { get; private set; }

	/// <summary>The time between the last two frames seen by Update.</summary>
	public float DeltaTime { get; private set; }

	public override float Time => Frame / (float)fps;

	// The small bias keeps a time of exactly n/fps from rounding down to the frame before.
	private int Frame => UnityEngine.Mathf.FloorToInt(RawTime * fps + 0.0001f);

	public FrameLockedTime(int fps)
	{
		this.fps = fps;
		lastFrame = Frame;
	}

	public override float Update(float offset = 0f)
	{
		base.Update(offset);
		int frame = Frame;
		FrameChanged = frame != lastFrame;
		DeltaTime = (frame - lastFrame) / (float)fps;
		lastFrame = frame;
		return Time;
	}

	public override void Reset()
	{
		base.Reset();
		lastFrame = 0;
	}
}
