/*
 * Repeatedly hides the child sprite for 0.2 to 0.8 seconds and then shows it for 0.2 to 0.8
 * seconds. The flag stays true for the whole cycle, so Update starts only one coroutine at a time.
 */
using System.Collections;
using UnityEngine;

public class RearLightFlicker : MonoBehaviour
{
    private SpriteRenderer sprite;
    private bool flickering = false;

    private void Start()
    {
        sprite = GetComponentInChildren<SpriteRenderer>();
    }

    private void Update()
    {
        if (!flickering)
        {
            StartCoroutine(FlickeringLight());
        }
    }

    private IEnumerator FlickeringLight()
    {
        flickering = true;

        sprite.gameObject.SetActive(false);
        yield return new WaitForSeconds(Random.Range(0.2f, 0.8f));
        sprite.gameObject.SetActive(true);
        yield return new WaitForSeconds(Random.Range(0.2f, 0.8f));

        flickering = false;
    }
}
