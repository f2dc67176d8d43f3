/*
 * Every MinTime to MaxTime seconds, tries random child vents and activates the first one that is
 * idle and not under DoNotStunCharacter. StartVents resets every vent first, so a restart begins
 * with all vents idle.
 */
using System.Collections;
using UnityEngine;

public class Vents : MonoBehaviour
{
    public VentTrackingCharacter DoNotStunCharacter;
    public float MinTime = 4;
    public float MaxTime = 9;
    
    private Vent[] vents;
    private Coroutine ventsRoutine;

    private void Start()
    {
        vents = GetComponentsInChildren<Vent>();
    }

    public void StartVents()
    {
        Reset();
        ventsRoutine = StartCoroutine(AnimateVents());
    }

    public void StopVents()
    {
        StopCoroutine(ventsRoutine);
        foreach (var vent in vents)
        {
            vent.Stop();
        }
    }

    private IEnumerator AnimateVents()
    {
        while (true)
        {
            // Five random picks, not a full scan, so a round can pass with no vent activated even
            // when an idle vent exists.
            for (int i = 0; i < 5; i++)
            {
                var vent = vents.GetRandomElement();
                if (!vent.IsActive && !DoNotStunCharacter.IsOverVent(vent))
                {
                    vent.Activate();
                    break;
                }
            }
            yield return new WaitForSeconds(Random.Range(MinTime, MaxTime));
        }
    }

    public void Reset()
    {
        foreach (var vent in vents)
        {
            vent.Reset();
        }
    }
}
