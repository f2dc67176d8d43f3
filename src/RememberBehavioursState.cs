/*
 * Saves and restores the on/off state of the BehavioursSwitch on the same object through Adventure
 * Creator's save system, keyed by the component's constant ID.
 */
using AC;
using UnityEngine;

[RequireComponent(typeof(BehavioursSwitch))]
public class RememberBehavioursState : Remember
{
    [System.Serializable]
    public class BehavioursStateData : RememberData
    {
        public bool State;
    }
    
    public override string SaveData()
    {
        var switches = GetComponent<BehavioursSwitch>();

        BehavioursStateData tempStateData = new BehavioursStateData
        {
            objectID = constantID,
            savePrevented = savePrevented,
            State = switches.IsEnabled,
        };

        return Serializer.SaveScriptData<BehavioursStateData>(tempStateData);
    }
    
    public override void LoadData(string stringData, bool restoringSaveFile)
    {
        BehavioursStateData data = Serializer.LoadScriptData<BehavioursStateData>(stringData);
        if (data == null) return;

        SavePrevented = data.savePrevented;
        // A restored save-prevented flag leaves the switch as it is. Otherwise ChangeState
        // reapplies the saved state to every listed behaviour.
        if (savePrevented) return;

        var switches = GetComponent<BehavioursSwitch>();
        switches.ChangeState(data.State);
    }
}
