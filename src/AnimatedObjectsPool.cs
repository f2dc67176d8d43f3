/*
 * Keeps up to MaxNumberOfAnimating child IAnimatedObjects playing at once, starting a randomly
 * chosen idle one whenever a slot is free. Start gathers the children, passes them to
 * OnAnimatedObjectsLoaded listeners, clamps the cap to the child count and then runs the OnEnable
 * path by hand. OnEnable can prewarm a first batch at staggered progress, then starts the
 * RunAnimated loop. A new object starts only after the least advanced running one passes
 * MinProgressBeforeNextAnimation. Disabling hides every object.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class AnimatedObjectsPool : MonoBehaviour
{
    public int MaxNumberOfAnimating = 1;
    public float MinProgressBeforeNextAnimation = 0.25f;
    private IAnimatedObject[] animatedObjects;

    public bool ShouldPreWarm;
    public float PrewarmOffset;

    public event Action<IAnimatedObject[]> OnAnimatedObjectsLoaded;
    public event Action OnPrewarmed;
    public event Action OnAnimatedStarted;

    /// <summary>
    /// Unity calls OnEnable before Start, when animatedObjects is still empty. This flag makes that
    /// early call do nothing, and Start then calls OnEnable itself.
    /// </summary>
    private bool HasLoadedComponents = false;

    public void Start()
    {
        animatedObjects = GetComponentsInChildren<IAnimatedObject>();
        OnAnimatedObjectsLoaded?.Invoke(animatedObjects);
        // With a cap of 3 and two children, the cap becomes 2. With no children it becomes 0, and
        // OnEnable then starts no loop.
        MaxNumberOfAnimating = Mathf.Min(MaxNumberOfAnimating, animatedObjects.Length);
        this.HasLoadedComponents = true;
        this.OnEnable();
    }

    public void OnEnable()
    {
        if (!this.HasLoadedComponents)
        {
            return;
        }

        if (this.ShouldPreWarm)
        {
            this.PreWarm();
        }

        if (this.MaxNumberOfAnimating > 0)
        {
            StartCoroutine(this.RunAnimated());
        }
    }

    public void OnDisable()
    {
        if (!this.HasLoadedComponents)
        {
            return;
        }

        foreach (var animatedObject in animatedObjects)
        {
            animatedObject.Hide();
        }
    }

    private void PreWarm()
    {
        for (int i = 0; i < MaxNumberOfAnimating; i++)
        {
            var nextAnimating = GetNextAnimating();

            // Spaces the batch evenly over one cycle. With 4 slots and PrewarmOffset 0.1, the
            // objects get 0.1, 0.35, 0.6 and 0.85.
            nextAnimating.PreWarm((1f / MaxNumberOfAnimating) * i + PrewarmOffset);
            StartCoroutine(nextAnimating.Animate());
        }

        //Disable all that weren't used
        foreach (var animatedObject in animatedObjects)
        {
            // Objects not picked for the prewarm batch are hidden so they do not show in their
            // idle pose.
            if (!animatedObject.IsAnimating)
            {
                animatedObject.Hide();
            }
        }

        OnPrewarmed?.Invoke();
    }

    private IEnumerator RunAnimated()
    {
        while (true)
        {
            // While a slot is free, one idle object is restarted and launched, then the loop waits
            // in PauseBetween. Otherwise it checks again next frame.
            if (GetNumberOfAnimatingObjects() < MaxNumberOfAnimating)
            {
                var nextAnimating = GetNextAnimating();
                if (nextAnimating != null)
                {
                    nextAnimating.Restart();
                    StartCoroutine(nextAnimating.Animate());
                    OnAnimatedStarted?.Invoke();
                }
                yield return PauseBetween();
            }
            else
            {
                yield return null;
            }
        }
    }

    private IAnimatedObject GetNextAnimating()
    {
        // This check lets the do-while below end: it rerolls random indices until it lands on an
        // idle object. With every object busy it returns null instead.
        if (animatedObjects.All(x => x.IsAnimating))
        {
            return null;
        }

        IAnimatedObject next;
        do
        {
            next = animatedObjects[UnityEngine.Random.Range(0, animatedObjects.Length)];
        } while (next.IsAnimating);
        return next;
    }

    private IEnumerator PauseBetween()
    {
        // Holds back the next start until every running object has passed the threshold. With the
        // default 0.25, that means the newest run is a quarter done.
        while (LeastProgress() < MinProgressBeforeNextAnimation)
        {
            yield return null;
        }
    }

    private int GetNumberOfAnimatingObjects()
    {
        int counter = 0;
        foreach (IAnimatedObject animatedObject in animatedObjects)
        {
            if (animatedObject.IsAnimating)
            {
                counter++;
            }
        }
        return counter;
    }

    private float LeastProgress()
    {
        float least = float.MaxValue;
        foreach (IAnimatedObject animatedObject in animatedObjects)
        {
            // Only running objects count, unless the threshold is above 1, in which case idle
            // objects count too. With nothing counted, float.MaxValue is returned and PauseBetween
            // ends at once.
            if (animatedObject.IsAnimating || MinProgressBeforeNextAnimation > 1)
            {
                if (animatedObject.ElapsedNormalized < least)
                {
                    least = animatedObject.ElapsedNormalized;
                }
            }
        }
        return least;
    }
}
