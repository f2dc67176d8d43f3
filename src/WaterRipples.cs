/*
 * Drives a ripple shader on several sprites through a ring of five ripple timers. An active timer
 * counts up from zero and is set back to -1 (inactive) once it passes RippleAnimTime. Every frame,
 * all timers, the duration and the world start position are pushed to each sprite's material.
 * StartRipple reuses slots in round-robin order and overwrites the oldest when all five are in
 * use.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class WaterRipples : LateEnabledBehaviour
{
    private const int MaxRipples = 5;
    private const float RippleAnimTime = 5.0f;
    
    public List<SpriteRenderer> RippledObjects;
    public Transform RippleStartPosition;

    private List<Material> materials;
    private List<float> ripplesTime;
    private int nextAvailableIndex;

    protected override void Start()
    {
        // Reading .material creates a copy for each renderer, which is why OnDestroy destroys
        // them.
        materials = RippledObjects.Select(x => x.material).ToList();
        ripplesTime = Enumerable.Repeat(-1f, MaxRipples).ToList();
        base.Start();
    }

    protected override void OnLateEnable()
    {
        // Seeds three staggered ripples so the surface is already moving when enabled; the next
        // new ripple goes into slot 3.
        ripplesTime[0] = 1.0f;
        ripplesTime[1] = 2.5f;
        ripplesTime[2] = 4.0f;
        nextAvailableIndex = 3;
        Update();
    }

    protected override void OnLateDisable()
    {
        
    }

    private void OnDestroy()
    {
        foreach (var material in materials)
        {
            Destroy(material);
        }
    }

    void Update()
    {
        for (var i = 0; i < ripplesTime.Count; ++i)
        {
            var rippleTime = ripplesTime[i];
            if (rippleTime < 0.0f)
            {
                continue;
            }
            ripplesTime[i] = rippleTime + Time.deltaTime;
            if (ripplesTime[i] > RippleAnimTime)
            {
                ripplesTime[i] = -1.0f;
            }
        }

        foreach (var material in materials)
        {
            material.SetFloat("_RippleAnimTime", RippleAnimTime);
            material.SetFloatArray("_RipplesTime", ripplesTime);
            material.SetVector("_RippleStartPosition", RippleStartPosition.position);
        }
    }

    public void StartRipple()
    {
        ripplesTime[nextAvailableIndex] = 0.0f;
        nextAvailableIndex = (nextAvailableIndex + 1) % MaxRipples;
    }
}
