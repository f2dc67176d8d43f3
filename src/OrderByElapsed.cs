/*
 * Re-sorts the sprites of a pool's animated objects by how far along each one is, each time the
 * pool prewarms or starts an object. The pool hands over its objects through
 * OnAnimatedObjectsLoaded, and each is paired with its SpriteRenderer. The least advanced gets
 * SortOrderStart, and each later one steps down by one, or up when IncreaseSortOrder is set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(AnimatedObjectsPool))]
public class OrderByElapsed : MonoBehaviour
{
    public class AnimatedSprite
    {
        public IAnimatedObject AnimatedObject;
        public SpriteRenderer SpriteRenderer;
    }

    private List<AnimatedSprite> animatedSprites;
    private List<SpriteRenderer> spriteRenderers;

    public AnimatedObjectsPool Pool;
#pragma warning disable CS0414
    public int SortOrderStart;
    public bool IncreaseSortOrder = false;
#pragma warning restore CS0414

    public void OnEnable()
    {
        // Subscribing here rather than in Start catches the loaded event, which the pool raises
        // from its own Start.
        Pool.OnAnimatedObjectsLoaded += SetAnimatedSprites;
        Pool.OnPrewarmed += OnAnimatedStart;
        Pool.OnAnimatedStarted += OnAnimatedStart;
    }

    public void OnDisable()
    {
        Pool.OnAnimatedObjectsLoaded -= SetAnimatedSprites;
        Pool.OnPrewarmed -= OnAnimatedStart;
        Pool.OnAnimatedStarted -= OnAnimatedStart;
    }

    private void SetAnimatedSprites(IAnimatedObject[] animatedObjects)
    {
        this.animatedSprites = animatedObjects.Select(o => new AnimatedSprite()
        {
            AnimatedObject = o,
            SpriteRenderer = (o as MonoBehaviour)?.GetComponent<SpriteRenderer>(),
        }).ToList();
    }


    private void OnAnimatedStart()
    {
        var orderedSprites = animatedSprites.OrderBy(x => x.AnimatedObject.ElapsedNormalized).ToList();
        for (int i = 0; i < orderedSprites.Count; i++)
        {
            // With SortOrderStart 10 and three sprites sorted by progress, the orders are 10, 9
            // and 8. With IncreaseSortOrder they are 10, 11 and 12.
            orderedSprites[i].SpriteRenderer.sortingOrder = this.SortOrderStart + (i * (this.IncreaseSortOrder ? 1 : -1));
        }
    }
}
