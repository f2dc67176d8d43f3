/*
 * A generic object pool. GetAvailable reuses an inactive element, or creates one from
 * ObjectTemplate under the pool when none are left, then activates it and tracks it as used. Each
 * Update deactivates used elements whose IsComplete returns true and makes them available again.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolBase<T> : MonoBehaviour where T: MonoBehaviour, PoolObject
{
    public GameObject ObjectTemplate;

    readonly List<T> available = new List<T>();
    readonly List<T> used = new List<T>();

    protected T GetAvailable()
    {
        if (available.Count == 0)
        {
            // Passing true keeps the template's world placement when it is parented under the
            // pool.
            var go = Instantiate(ObjectTemplate, transform, true);
            go.name = "Element";
            available.Add(go.GetComponent<T>());
        }

        var element = available[0];
        element.gameObject.SetActive(true);
        available.RemoveAt(0);
        used.Add(element);

        return element;
    }

    private void Update()
    {
        int i = 0;
        // The index advances only when nothing is removed, because a removal shifts the next
        // element into slot i.
        while (i < used.Count)
        {
            var element = used[i];
            if (element.IsComplete())
            { 
                element.gameObject.SetActive(false);

                used.Remove(element);
                available.Add(element);
            }
            else
            {
                i++;
            }
        }
    }
}
