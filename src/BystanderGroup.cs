/*
 * Shows bystanders at random placements, using each bystander and each placement at most once. The
 * lists are read from the two parents' children on enable. ShowBystander activates a random
 * bystander, moves it to a random placement's x while keeping its own y, and removes both from
 * their lists. On scene start, the bystanders still in the list are hidden.
 */
using System.Collections.Generic;
using AC;
using UnityEngine;

public class BystanderGroup : MonoBehaviour
{
    public GameObject BystandersParent;
    public GameObject PlacementsParent;

    private List<GameObject> bystanders;
    private List<GameObject> placements;

    /// <summary>
    /// Shrinks by one with each successful ShowBystander, because both lists lose an entry.
    /// </summary>
    public int MaxCount => Mathf.Min(bystanders.Count, placements.Count);

    private void OnEnable()
    {
        bystanders = BystandersParent.GetChildren();
        placements = PlacementsParent.GetChildren();
        KickStarter.eventManager.OnStartScene += ResetBystanders;
    }

    private void OnDisable()
    {
        KickStarter.eventManager.OnStartScene -= ResetBystanders;
    }

    private void ResetBystanders()
    {
        foreach (GameObject bystander in bystanders)
        {
            bystander.SetActive(false);
        }
    }

    public bool ShowBystander()
    {
        // Returns false once either list runs out, which tells the caller to try another group.
        if (bystanders.Count == 0 || placements.Count == 0)
        {
            return false;
        }
        
        GameObject bystander = bystanders.GetRandomElement();
        bystander.SetActive(true);

        GameObject placement = placements.GetRandomElement();
        bystander.transform.position = new Vector3(placement.transform.position.x, bystander.transform.position.y);

        bystanders.Remove(bystander);
        placements.Remove(placement);
        
        return true;
    }
}
