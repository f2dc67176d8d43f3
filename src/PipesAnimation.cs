/*
 * Shuffles the child sprites, gives them rising sorting orders and hides them all. A coroutine
 * then reveals one random hidden pipe at a time and drives its AnimateTime from 0 to 1 over
 * TimePerPipe, pausing between pipes. Once none is hidden, it waits DelayBeforeClear and starts
 * over.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class PipesAnimation : MonoBehaviour
{
    public float TimePerPipe = 10f;
    public float DelayBetweenPipes = 2f;
    public float DelayBeforeClear = 8f;
    public int BaseOrderInLayer = 0;
    
    private SpriteRenderer[] pipes;

    private void Start()
    {
        pipes = GetComponentsInChildren<SpriteRenderer>();
        ResetPipes();
        StartCoroutine(RunPipe());
    }

    private void ResetPipes()
    {
        pipes.Shuffle();

        for (int i = 0; i < pipes.Length; i++)
        {
            SpriteRenderer pipe = pipes[i];
            pipe.gameObject.SetActive(false);
            // Because the orders follow the shuffle and reveals are picked separately, which pipe
            // draws on top varies from run to run.
            pipe.sortingOrder = BaseOrderInLayer + i;
        }
    }

    private IEnumerator RunPipe()
    {
        SpriteRenderer pipeToShow = pipes.Where(x => !x.gameObject.activeSelf).ToList().GetRandomElement();

        if (pipeToShow != null)
        {
            pipeToShow.gameObject.SetActive(true);
            // Reading .material gives this pipe its own material instance, so its animation
            // doesn't affect the others.
            Material mat = pipeToShow.material;

            float endTime = Time.time + TimePerPipe;

            while (Time.time < endTime)
            {
                // Progress runs from 0 to 1, e.g. with TimePerPipe 10, four seconds in gives 0.4.
                mat.SetFloat("AnimateTime", (TimePerPipe - (endTime - Time.time)) / TimePerPipe);

                yield return null;
            }

            yield return new WaitForSeconds(DelayBetweenPipes);
        }
        else
        {
            yield return new WaitForSeconds(DelayBeforeClear);
            ResetPipes();
        }

        // Each pass starts a new coroutine instead of looping inside this one.
        StartCoroutine(RunPipe());
    }
}
