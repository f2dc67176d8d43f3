/*
 * Saves and restores the IsVisible flag of the ExitArrowMenu on the same GameObject through the
 * save system's per-object record. Loading replays the flag through ShowArrow or HideArrow, so the
 * shared arrow state updates as well.
 */
using Rewired.Utils.Libraries.TinyJson;
using System;
using UnityEngine;
using UnityEngine.UI;
using AC;

/// <summary>
/// Saves the visibility state of the ExitArrow
/// </summary>
public class RememberExitArrowMenu : Remember
{
    ExitArrowMenu exitArrowMenu;

    [Serializable]
    public class ExitArrowData : RememberData
    {
        public bool IsVisible;
    }

    protected override void OnEnable() {
        exitArrowMenu = GetComponent<ExitArrowMenu>();
        base.OnEnable();
    }

    public override string SaveData() {
        ExitArrowData exitArrowData = new ExitArrowData();

        exitArrowData.objectID = constantID;
        exitArrowData.savePrevented = savePrevented;
        exitArrowData.IsVisible = exitArrowMenu.IsVisible;

        return Serializer.SaveScriptData<ExitArrowData>(exitArrowData);
    }

    public override void LoadData(string stringData, bool restoringSaveFile) {
        ExitArrowData data = Serializer.LoadScriptData<ExitArrowData>(stringData);

        // Unreadable data leaves the menu unchanged, and so does a record marked as
        // save-prevented.
        if (data == null)
            return;

        SavePrevented = data.savePrevented;
        if (savePrevented)
            return;

        // Both calls go through ExitArrowState.Instance, so an enabled ExitArrowState must exist.
        if (data.IsVisible)
            exitArrowMenu.ShowArrow();
        else
            exitArrowMenu.HideArrow();
    }


}
