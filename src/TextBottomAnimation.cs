/*
 * Implemented by the fade and typewriter text animations: Show prepares the display, and
 * StartAnimation is their timed coroutine.
 */
using System.Collections;

public interface TextBottomAnimation
{
    void Show();

    IEnumerator StartAnimation();

}
