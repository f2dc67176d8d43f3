/*
 * Wraps CanvasFader's fade-in as a WaitableScript: Run fades, Skip snaps to MaxFade, and the
 * script is finished once no fade coroutine is running.
 */
using AC;

public class CanvasFadeIn : WaitableScript
{
    private CanvasFader fader;

    private void Start()
    {
        fader = GetComponent<CanvasFader>();
    }

    public override void Run()
    {
        fader.FadeIn();
    }

    public override void Skip()
    {
        fader.FadeInInstant();
    }

    public override bool IsFinished()
    {
        return fader.fadeRoutine == null;
    }
}
