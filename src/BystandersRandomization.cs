/*
 * On scene start, picks how many bystanders to show and asks randomly chosen groups for one each
 * until that many succeed. A group with nothing left just returns false, and another random group
 * is tried.
 */
using System.Collections.Generic;
using System.Linq;
using AC;
using UnityEngine;

public class BystandersRandomization : MonoBehaviour
{
    public int MinBystanders = 2;
    public List<BystanderGroup> BystanderGroups = new List<BystanderGroup>();

    private void OnEnable()
    {
        KickStarter.eventManager.OnStartScene += RandomizeBystanders;
    }

    private void OnDisable()
    {
        KickStarter.eventManager.OnStartScene -= RandomizeBystanders;
    }

    private void RandomizeBystanders()
    {
        int capacity = BystanderGroups.Sum(x => x.MaxCount);
        // The integer Random.Range excludes the upper bound, so capacity 5 with MinBystanders 2
        // gives 2 to 4 bystanders. Capacity 0 gives 0, and the loop doesn't run.
        int bystandersLeft = Random.Range(Mathf.Min(MinBystanders, capacity), capacity);

        while (bystandersLeft > 0)
        {
            if (BystanderGroups.GetRandomElement().ShowBystander())
            {
                bystandersLeft--;
            }
        }
    }
}
