/*
 * Wraps CanvasFader's fade-out as a WaitableScript: Run fades, Skip snaps to MinFade, and the
 * script is finished once no fade coroutine is running.
 */
using AC;

public class CanvasFadeOut : WaitableScript
{
    private CanvasFader fader;

    private void Start()
    {
        fader = GetComponent<CanvasFader>();
    }

    public override void Run()
    {
        fader.FadeOut();
    }

    public override void Skip()
    {
        fader.FadeOutInstant();
    }

    public override bool IsFinished()
    {
        return fader.fadeRoutine == null;
    }
}
