/*
 * Animates a ".", "..", "..." loading label placed just after another text, moving one step every
 * SecondsPerDot. StartProgress restarts a single coroutine, and StopProgress ends it and blanks
 * the label.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DotsProgress : MonoBehaviour
{
    public float SecondsPerDot = 0.5f;
    public RectTransform TextToTheLeft;
    public bool RunRealtime;

    private Text text;
    private Coroutine progressRoutine;

    public void OnEnable()
    {
        text = GetComponent<Text>();
        UpdatePosition();
    }

    public void StartProgress()
    {
        UpdatePosition();
        // Stopping first keeps at most one cycle running when StartProgress is called repeatedly.
        StopProgress();
        progressRoutine = StartCoroutine(RunProgress());
    }

    public void StopProgress()
    {
        if (progressRoutine != null)
        {
            StopCoroutine(progressRoutine);
            progressRoutine = null;
            text.text = "";
        }
    }

    public void OnGUI()
    {
        // Repositions once per GUI layout pass so the dots follow the left text as its width
        // changes.
        if (Event.current.type == EventType.Layout)
        {
            UpdatePosition();
        }
    }

    public void UpdatePosition()
    {
        // The label is offset by half the left text's width, for example 100 for a 200-wide rect.
        // That is the rect's right edge when its pivot is centred horizontally.
        text.rectTransform.localPosition = TextToTheLeft.localPosition + new Vector3(TextToTheLeft.sizeDelta.x / 2, 0);
    }

    private IEnumerator RunProgress()
    {
        while (true)
        {
            text.text = ".";
            yield return WaitForDot();
            text.text = "..";
            yield return WaitForDot();
            text.text = "...";
            yield return WaitForDot();
        }
    }

    private object WaitForDot()
    {
        if (RunRealtime)
        {
            // Realtime waits ignore Time.timeScale, so the dots keep moving while the game is
            // paused.
            return new WaitForSecondsRealtime(SecondsPerDot);
        }
        else
        {
            return new WaitForSeconds(SecondsPerDot);
        }
    }
}
