using UnityEngine;
using AC;

/// <summary>
/// Button-specific info that controls travel screen
/// Info related to an actual object is in LocationInfo class
/// </summary>
[System.Serializable]
public class LocationButtonInfo {
    [ReadOnly]
    public string Name;
    public CallAL AvailableOverride, UnavailableOverride;
    public Sprite CloudySprite, NightSprite, RainSprite;
}
