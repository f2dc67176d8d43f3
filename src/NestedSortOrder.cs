/*
 * Passes sorting order down a hierarchy, in edit mode as well. Each instance's renderer order is
 * its own ThisOrder plus the parentOrder its parent writes into it. It then writes that total into
 * the direct children with this component, which are found once in Awake.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class NestedSortOrder : MonoBehaviour
{
    //Variables

    public int ThisOrder;
    [ReadOnly]
    public int parentOrder;

    List<NestedSortOrder> children = new List<NestedSortOrder>();
    SpriteRenderer spriteRenderer;
    ParticleSystemRenderer particlesRenderer;

    /// <summary>
    /// Starts at int.MaxValue so the first Update applies the order unless the total is exactly
    /// that value.
    /// </summary>
    int lastOrder = int.MaxValue;

    //Methods

    public void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        var particles = GetComponent<ParticleSystem>();
        if (particles)
        {
            particlesRenderer = particles.GetComponent<ParticleSystemRenderer>();
        }

        children = transform
            .Cast<Transform>()
            .Select(x => x.GetComponent<NestedSortOrder>())
            .Where(x => x != null)
            .ToList();
    }

    public void Update()
    {
        var total = ThisOrder + parentOrder;
        // Skips work while the total is unchanged; a parent's change reaches a child whenever that
        // child next runs Update.
        if (total == lastOrder)
        {
            return;
        }

        if (spriteRenderer != null)
        {
            spriteRenderer.sortingOrder = total;
        }

        if (particlesRenderer)
        {
            particlesRenderer.sortingOrder = total;
        }

        foreach (var child in children)
        {
            child.parentOrder = total;
        }
        lastOrder = total;
    }
}
