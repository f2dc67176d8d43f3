/*
 * Holds the per-hotspot display settings. The highlights pool fills them in, and
 * HotspotHighlight.Connect reads them to lay out one highlight entry.
 */
using UnityEngine;

public class HighlightPresentation {
    public AC.Hotspot Hotspot;
    public Color Color;
    public Sprite Icon;
    public float IconTransparency;
    public bool ShowMenuHighlightOnly;
    public bool UseDefaultTextOffset;
    public bool Instant;
    public bool ShowText;
    public bool ShowCombine;
    public bool SkipFadeDelay;
    public bool IsSelected;
    public bool ClampTextToEdge;
}
