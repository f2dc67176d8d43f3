/*
 * Tracks cracks on a pane. Each crack is a spawned child object plus a saved position, and the
 * ratio of cracks to the current break threshold sets the border mask's alpha. CheckBreak fades
 * the mask to that ratio and calls BreakGlass once the count exactly equals the threshold.
 * ClearHits resets the threshold to NumberOfHitsToBreak, and OnEnterSafeZone raises it by one when
 * the next crack would break the glass.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GlassHits : MonoBehaviour
{
    public int NumberOfHitsToBreak = 10;
    public GameObject HitTemplate;
    public SpriteRenderer Cracks;
    public SpriteRenderer BorderMask;
    public RenderTexture Heatmap;    
    public CallAL BreakGlass;
    
    private readonly List<GameObject> hits = new List<GameObject>();
    private int ActualHitsToBreak = 10;
    private Tween borderMaskFade;

    public List<Vector2> HitPositions { get; } = new List<Vector2>();
    
    /// <summary>
    /// For example, 4 cracks with a threshold of 10 give 0.4, and 9 cracks after one safe-zone
    /// raise give 9/11.
    /// </summary>
    private float CrackProgress => (float)hits.Count / ActualHitsToBreak;

    private void Awake()
    {
        ActualHitsToBreak = NumberOfHitsToBreak;
    }

    private void Start()
    {
        Cracks.material.SetTexture("_Heatmap", Heatmap);
    }

    private void OnDestroy()
    {
        BorderMask.DOKill(); // If we destroy the object with a border mask fade in progress, the tween will not be destroyed with it, and will throw an error.
    }

    public void LoadHits(List<Vector2> loadedHitPositions)
    {
        foreach (var pos in loadedHitPositions)
        {
            AddGlassCrack(pos, HitTemplate);
        }
        
        SetBorderMaskFade(CrackProgress, false);
    }

    public void AddGlassCrack(Vector3 position, GameObject template)
    {
        // HitPositions holds Vector2, so only x and y are saved; the spawned crack keeps z at 10.
        position = position.WithZ(10);
        HitPositions.Add(position);
        hits.Add(Instantiate(template, position, Quaternion.identity, transform));
    }

    public void HideAll()
    {
        foreach (var hit in hits)
        {
            hit.SetActive(false);
        }
        
        SetBorderMaskFade(0, false);
    }

    public void ClearHits()
    {
        foreach (var hit in hits)
        {
            Destroy(hit);
        }
        hits.Clear();
        HitPositions.Clear();
        SetBorderMaskFade(0, false);
        ActualHitsToBreak = NumberOfHitsToBreak;
    }

    public void OnEnterSafeZone()
    {
        // Raises the threshold only when the glass is exactly one crack short, so reaching a safe
        // zone spares the pane from breaking on the next hit.
        if (hits.Count == ActualHitsToBreak - 1)
        {
            ActualHitsToBreak++;
        }
    }

    public void CheckBreak()
    {
        SetBorderMaskFade(CrackProgress, true);
        // Break glass and move dialog tree if necessary
        if (hits.Count == ActualHitsToBreak)
        {
            BreakGlass.Call("Glass broke.");
        }
    }

    private void SetBorderMaskFade(float alpha, bool fade)
    {
        borderMaskFade?.Kill();
        
        if (!BorderMask)
        {
            return;
        }
        
        if (fade)
        {
            borderMaskFade = BorderMask.DOFade(alpha, 0.2f);
            return;
        }

        BorderMask.SetAlpha(alpha);
    }
}
