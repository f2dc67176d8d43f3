/*
 * Fills the Pause menu's quit confirmation labels. If the last non-paused state was neither a
 * cutscene nor dialog options and saving isn't locked, it asks to save and quit and hides the
 * save-time label. Otherwise it warns that progress will be lost. In that case, when save files
 * exist and the scene isn't "Recap", it also shows how long ago the first listed save was made.
 * The texts are English strings whose compvar tokens refer to component variables, and they are
 * exposed for translation through ITranslatable, where an index means a key's position in the
 * dictionary and in LineIDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AC;
using UnityEngine;

public class QuitConfirmText : MonoBehaviour, IMenuDynamicText, ITranslatable
{
    public Variables TimeVariables;
    
    [SerializeField, HideInInspector]
    private List<int> LineIDs = new List<int> { -1, -1, -1, -1, -1, -1, -1, -1 };
    
    private Menu menu;
    private MenuLabel quitConfirmText;
    private MenuLabel lastSaveTime;
    
    /// <summary>
    /// Combined with HoursVarID and MinutesVarID in the compvar tokens below.
    /// </summary>
    private const int ComponentID = 491822;
    private const int HoursVarID = 0;
    private const int MinutesVarID = 1;

    /// <summary>
    /// Key order matters: GetLineID and the ITranslatable members treat a key's position as its
    /// index.
    /// </summary>
    private readonly Dictionary<string, string> texts = new Dictionary<string, string>
    {
        { "HoursMinutes", $"Last save [compvar:{ComponentID}:{HoursVarID}] hours and [compvar:{ComponentID}:{MinutesVarID}] minutes ago." },
        { "HourMinutes", $"Last save [compvar:{ComponentID}:{HoursVarID}] hour and [compvar:{ComponentID}:{MinutesVarID}] minutes ago." },
        { "HoursMinute", $"Last save [compvar:{ComponentID}:{HoursVarID}] hours and [compvar:{ComponentID}:{MinutesVarID}] minute ago." },
        { "HourMinute", $"Last save [compvar:{ComponentID}:{HoursVarID}] hour and [compvar:{ComponentID}:{MinutesVarID}] minute ago." },
        { "Minute", $"Last save [compvar:{ComponentID}:{MinutesVarID}] minute ago." },
        { "Minutes", $"Last save [compvar:{ComponentID}:{MinutesVarID}] minutes ago." },
        { "SaveQuit", "Are you sure you want to save and quit?" },
        { "ProgressLostQuit", "Are you sure?\nCannot save at this time — progress will be lost." }
    };

    public void TextUpdate()
    {
        menu = PlayerMenus.GetMenuWithName("Pause");
        quitConfirmText = menu.GetElementWithName("QuitConfirmText") as MenuLabel;
        lastSaveTime = menu.GetElementWithName("LastSaveTime") as MenuLabel;

        // Saving is treated as possible only outside cutscenes and dialog options and when saving
        // isn't locked.
        if (KickStarter.stateHandler.GetLastNonPausedState() != GameState.Cutscene
            && KickStarter.stateHandler.GetLastNonPausedState() != GameState.DialogOptions 
            && !PlayerMenus.IsSavingLocked())
        {
            lastSaveTime.IsVisible = false;
            SetQuitConfirmText("SaveQuit");
            return;
        }

        var saveFiles = KickStarter.saveSystem.foundSaveFiles;
        // A non-empty save list shows the time since the first listed save unless the scene is
        // "Recap".
        if (saveFiles.Count > 0 && UnityVersionHandler.GetCurrentSceneName() != "Recap")
        {
            ShowLastSaved(saveFiles);
            return;
        }

        lastSaveTime.IsVisible = false;
        SetQuitConfirmText("ProgressLostQuit");
    }

    private void ShowLastSaved(List<SaveFile> saveFiles)
    {
        var now = DateTime.Now;
        var lastSaveDateTime = saveFiles[0].dateTime;
        // Only the Hours and Minutes parts of the gap are used; a gap of a day or more hides the
        // label even though the variables are still written.
        var timespan = now.Subtract(lastSaveDateTime);

        TimeVariables.GetVariable("HoursSinceSave").IntegerValue = timespan.Hours;
        TimeVariables.GetVariable("MinutesSinceSave").IntegerValue = timespan.Minutes;

        // Example: 1 h 1 min picks "HourMinute", 3 h 1 min "HoursMinute", 0 h 0 min "Minutes", so
        // it reads "0 minutes ago".
        if (timespan.Days > 0)
            lastSaveTime.IsVisible = false;
        else if (timespan.Hours > 0)
        {
            if (timespan.Hours == 1)
            {
                if (timespan.Minutes == 1)
                    SetLastSaveTime("HourMinute");
                else
                    SetLastSaveTime("HourMinutes");
            }
            else
            {
                if (timespan.Minutes == 1)
                    SetLastSaveTime("HoursMinute");
                else
                    SetLastSaveTime("HoursMinutes");
            }
        }
        else if (timespan.Minutes == 1)
            SetLastSaveTime("Minute");
        else
            SetLastSaveTime("Minutes");

        // The progress-lost warning appears alongside the time label.
        SetQuitConfirmText("ProgressLostQuit");
    }

    private void SetLastSaveTime(string textsKey)
    {
        lastSaveTime.IsVisible = true;
        lastSaveTime.label = texts[textsKey];
        // The line ID comes from the key's position, so the label translates as the matching text.
        lastSaveTime.lineID = LineIDs[GetLineID(textsKey)];
    }

    private void SetQuitConfirmText(string key)
    {
        quitConfirmText.label = texts[key];
        quitConfirmText.lineID = LineIDs[GetLineID(key)];
    }

    private int GetLineID(string textsKey)
    {
        // An unknown key gives -1, which is not a valid LineIDs index.
        return texts.Keys.ToList().IndexOf(textsKey);
    }

    /// <summary>
    /// Keys and Values enumerate in the same order, so this index matches GetLineID.
    /// </summary>
    public string GetTranslatableString(int index) => texts.Values.ElementAt(index);

    public int GetTranslationID(int index) => LineIDs[index];

    public int GetNumTranslatables() => texts.Count;

    public bool CanTranslate(int index) => true;

    /// <summary>
    /// -1 marks a text that has not been given a translation line.
    /// </summary>
    public bool HasExistingTranslation(int index) => LineIDs[index] != -1;

    public void SetTranslationID(int index, int lineID) => LineIDs[index] = lineID;

    public ITranslatable.Info GetTranslationInfo(int index) =>
        new ITranslatable.Info
        {
            Owner = string.Empty,
            OwnerIsPlayer = false, 
            Type = AC_TextType.Custom
        };
}
