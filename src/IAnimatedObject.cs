using System.Collections;

public interface IAnimatedObject
{
    void PreWarm(float offsetNormalized);

    void Restart();

    IEnumerator Animate();

    void Hide();

    bool IsAnimating
    {
        get;
    }

    /// <summary>
    /// Returns the elapsed normalized time of the animation relative to the whole sequence time.
    /// </summary>
    float ElapsedNormalized
    {
        get;
    }
}
