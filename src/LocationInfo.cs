/*
 * A serializable record of one travel location: display name, target scene, unlocked and greyed
 * flags, and the time of day when it can be visited. The copy constructor duplicates all five
 * fields.
 */
using Rewired.Utils.Libraries.TinyJson;
using UnityEngine;
using UnityEngine.UI;
using AC;

/// <summary> Stores information about a location </summary>
[System.Serializable]
public class LocationInfo {

    [SerializeField]
    public bool bUnlocked = false;
    [SerializeField]
    public bool bGreyedOut = false;
    [SerializeField]
    public TimeOfDay WhenAvailable;
    [SerializeField]
    public string Name = "", SceneName = "";

    /// <summary>
    /// The defaults give a locked, daytime-only location with an empty scene name.
    /// </summary>
    public LocationInfo(string _Name, string _SceneName = "", bool _bUnlocked = false, TimeOfDay _TimeOfDay = TimeOfDay.DayTime) {
        this.Name = _Name;
        this.SceneName = _SceneName;
        this.bUnlocked = _bUnlocked;
        this.WhenAvailable = _TimeOfDay;
    }

    public LocationInfo(LocationInfo _info) {
        this.bUnlocked = _info.bUnlocked;
        this.bGreyedOut = _info.bGreyedOut;
        this.Name = _info.Name;
        this.SceneName = _info.SceneName;
        this.WhenAvailable = _info.WhenAvailable;
    }
}
