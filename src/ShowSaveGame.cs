/*
 * Fills the save/load screen's variables and preview for the selected save slot. On first start
 * and every later enable, it checks the Mode variable. Save mode captures a fresh screenshot as
 * the preview, and for controllers it puts in a time-based name. Load mode waits until the save
 * files have been gathered and selects the first slot. SelectSave copies a slot's name, day, time
 * and screenshot into variables, or clears them for an empty slot, then fires OnTextsChanged.
 */
using System.Collections;
using AC;
using UnityEngine;

public class ShowSaveGame : MonoBehaviour
{

    public SaveGameScreenshot SaveGameScreenshot;
    public Variables Variables;
    public CallAL OnTextsChanged;
    public CallAL OnResetSaveText;

    /// <summary>
    /// On first activation OnEnable runs before Start, and skipping it until Start has run means
    /// ShowSave happens once, not twice.
    /// </summary>
    private bool hasStarted;
    private Texture2D lastScreenshot;

    void OnEnable()
    {
        if (!hasStarted)
        {
            return;
        }

        ShowSave();
    }

    void Start()
    {
        hasStarted = true;
        ShowSave();
    }

    void ShowSave()
    {
        if (Variables.GetVariable("Mode").TextValue == "Save")
        {
            PerformScreenshot();
            if (KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController)
            {
                ControllerDeselectSave();
            }
        }
        else
        {
            LoadFirstSaveData();
        }
    }

    void PerformScreenshot()
    {
        if (lastScreenshot != null)
        {
            // The previous capture is destroyed before a new one is requested, so repeat visits do
            // not pile up textures.
            Destroy(lastScreenshot);
        }

        // The screenshot arrives through the callback, and only then is it stored and shown.
        KickStarter.saveSystem.CreateScreenshot(SetCreatedScreenshot);
    }

    void SetCreatedScreenshot(Texture2D screenshot)
    {
        lastScreenshot = screenshot;
        LoadGeneratedScreenshot();
    }

    public void LoadFirstSaveData()
    {
        StartCoroutine(LoadFirstSaveDataRoutine());
    }

    IEnumerator LoadFirstSaveDataRoutine()
    {
        // Selecting before gathering ends could judge a real slot as empty.
        while (KickStarter.saveSystem.IsGatheringSaveFiles)
        {
            // Wait
            yield return null;
        }

        SelectSave(0);
    }

    public void SelectSave(int saveSlot)
    {
        // Converts a visible row into an absolute save index. For example, with the list scrolled
        // by 5, row 2 becomes save 7.
        int id = GetOffsetSlotID(saveSlot);
        GVar selectedSaveGVar = Variables.GetVariable("SelectedSaveSlot");

        // For controllers in save mode, choosing the already-selected save acts as a toggle that
        // switches to the time-based name instead of reselecting.
        if (KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController
            && id == selectedSaveGVar.IntegerValue && Variables.GetVariable("Mode").TextValue == "Save")
        {
            ControllerDeselectSave();
            return;
        }

        selectedSaveGVar.IntegerValue = id;

        MenuSavesList menu = AC.PlayerMenus.GetElementWithName("SaveLoad", "SavesList") as MenuSavesList;
        // Without a saves list, only the selected-slot variable changes. The other variables and
        // the OnTextsChanged call are skipped.
        if (menu == null) return;

        // An index at or past the save count is an empty slot. It clears the texts, sets day and
        // slot to -1, and removes the preview.
        if (KickStarter.saveSystem.GetNumSaves() > id)
        {
            Variables.GetVariable("SaveName").SetStringValue(SaveSystem.GetSaveSlotLabel(id));
            selectedSaveGVar.SetValue(id);
            Variables.GetVariable("SaveDay").SetValue(SaveSystem.GetSaveSlotInGameDay(id));

            System.DateTime saveTime = SaveSystem.GetSaveSlotDateTime(id);
            Variables.GetVariable("SaveDateTime").SetStringValue(Utility.GetTimeInLanguageFormat(saveTime));

            SaveGameScreenshot.SetScreenshot(SaveSystem.GetSaveSlotScreenshot(id));

            menu.SetSelected(id);
        }
        else
        {
            Variables.GetVariable("SaveName").SetStringValue("");
            selectedSaveGVar.SetValue(-1);
            Variables.GetVariable("SaveDay").SetValue(-1);
            Variables.GetVariable("SaveDateTime").SetStringValue("");
            SaveGameScreenshot.SetScreenshot(null);

            KickStarter.playerMenus.FindFirstSelectedElement();
        }

        OnTextsChanged.Call("Save texts changed");
    }

    int GetOffsetSlotID(int slotID)
    {
        // -1 means no slot and passes through without the list offset.
        if (slotID == -1) return slotID;

        MenuSavesList savesList = AC.PlayerMenus.GetElementWithName("SaveLoad", "SavesList") as MenuSavesList;
        slotID += savesList != null ? savesList.GetOffset() : 0;
        return slotID;
    }

    public void ControllerDeselectSave()
    {
        // Save menu - deselect the selected save and set the slot name to date time.
        // This allows pressing the menu shortcut button to quickly save at the current point in time.
        Variables.GetVariable("SaveName").TextValue = Utility.GetTimeInLanguageFormat(System.DateTime.Now);
        OnResetSaveText.Call("Save deselected by controller");
    }

    public void DeselectSaves()
    {
        MenuSavesList savesList = AC.PlayerMenus.GetElementWithName("SaveLoad", "SavesList") as MenuSavesList;

        if (savesList != null)
        {
            // -1 clears the list's highlighted entry.
            savesList.SetSelected(-1);
        }
    }

    public void LoadGeneratedScreenshot()
    {
        SaveGameScreenshot.SetScreenshot(lastScreenshot);
    }

    public Texture2D GetGeneratedScreenshot()
    {
        return lastScreenshot;
    }
}
