/*
 * Collects the hotspots to highlight, the one marked as selected and display flags into an object
 * built fresh for each KickStarter.hotspotHighlights.Show call.
 */
using AC;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

public class HighlightsPresentation
{
    public List<Hotspot> All { get; } = new List<Hotspot>();
    public Hotspot Selected { get; private set; }
    //If true, instantly changes from old to new hotspots instead of fading out and in
    public bool Instant { get; set; }
    public bool IsShowingAll { get; set; }
    public bool ShowIcons { get; set; }
    public bool IsHidingSceneHighlights { get; set; }

    public Hotspot PlayerMovingTo;
    public bool SkipFadeDelay;
    public bool NoCamChange;

    public HighlightsPresentation(bool instant = false)
    {
        Instant = instant;
    }

    public void Add(Hotspot hotspot)
    {
        All.Add(hotspot);
    }

    public void SetSelected(Hotspot selected)
    {
        // Keeps Selected always inside All without duplicating it.
        if (!All.Contains(selected))
        {
            All.Add(selected);
        }

        Selected = selected;
    }

    public void Remove(Hotspot hotspot)
    {
        All.Remove(hotspot);
        if (Selected == hotspot)
        {
            Selected = null;
        }
    }

    private bool Equals(HighlightsPresentation other)
    {
        // All is compared in order, and ShowIcons, IsShowingAll and SkipFadeDelay take no part in
        // equality.
        return All.SequenceEqual(other.All) && Selected == other.Selected && Instant == other.Instant
                && PlayerMovingTo == other.PlayerMovingTo && NoCamChange == other.NoCamChange
                && IsHidingSceneHighlights == other.IsHidingSceneHighlights;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != this.GetType()) return false;
        return Equals((HighlightsPresentation)obj);
    }

    public override int GetHashCode()
    {
        // unchecked lets the multiply-by-397 and xor wrap on overflow rather than throw.
        unchecked
        {
            return ((All != null ? All.Count : 0) * 397 ^ (Selected != null ? Selected.GetHashCode() : 0)) * 397
                   ^ Instant.GetHashCode();
        }
    }
}
