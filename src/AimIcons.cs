/*
 * Serializable pair of sprites for one aim icon: one for normal display and one for when the
 * hotspot is selected.
 */
using UnityEngine;

[System.Serializable]
public class AimIcons {
    public Sprite Normal;
    public Sprite Select;
}
