/*
 * Drives a memory viewer that shows its own snapshot of DormComputerMemory, with one prefab row
 * per memory row holding a hex column and a text column. While the computer is on and capture is
 * active, Update copies the live memory whenever it differs, checks the snapshot for the
 * MemoryPassword hex string to set IsPasswordVisible, and redraws. It also redraws whenever the
 * filter text changes. Each redraw reapplies the search filter; with StopOnMatch set, the first
 * redraw that finds a match ends capture and calls UpdateCaptureState. Start must build the rows
 * before any redraw, since UpdateRows writes into the arrays it fills.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using AC;

public class MemoryUtility : MonoBehaviour
{
    public DormComputerMemory DormComputerMemory;
    public Transform RowsParent;
    public GameObject RowPrefab;
    public Variables MemoryUtilityVariables, DormComputerVariables;
    public CallAL UpdateCaptureState;
    public Animator CaptureAnimation;
    /// <summary>
    /// The snapshot changes only through CopyState, so while capture is off the view stays frozen.
    /// </summary>
    private readonly SimulatedMemory memory = new SimulatedMemory();
    private readonly Text[] textRows = new Text[SimulatedMemory.Rows];
    private readonly Text[] asciiRows = new Text[SimulatedMemory.Rows];
    private string lastUpdatedFilterText;

    private GVar filterVariable, filterModeVariable, isCapturing, stopOnMatch, isComputerOn, memoryPassword, isPasswordVisible;

    /// <summary>
    /// Two filters over the same snapshot let the password check run without replacing the user's
    /// search highlights.
    /// </summary>
    private MemoryFilter searchFilter, passwordFilter;

    private void Start() {
        searchFilter = new MemoryFilter(memory);
        passwordFilter = new MemoryFilter(memory);
        filterVariable = MemoryUtilityVariables.GetVariable("FilterString");
        filterModeVariable = MemoryUtilityVariables.GetVariable("FilterMode");
        isCapturing = MemoryUtilityVariables.GetVariable("IsCapturing");
        stopOnMatch = MemoryUtilityVariables.GetVariable("StopOnMatch");
        isComputerOn = DormComputerVariables.GetVariable("IsComputerOn");
        memoryPassword = DormComputerVariables.GetVariable("MemoryPassword");
        isPasswordVisible = MemoryUtilityVariables.GetVariable("IsPasswordVisible");
        for(int r = 0; r < SimulatedMemory.Rows; r++) {
            CreateRowUI(r);
        }
        UpdateRows();
    }

    private void OnEnable() {
        // The capture animation object is active only for language index 0, and this is checked
        // again on every language change.
        UpdateCaptureAnimationState(Options.GetLanguage());
        KickStarter.eventManager.OnChangeLanguage += UpdateCaptureAnimationState;
    }

    private void OnDisable() {
        KickStarter.eventManager.OnChangeLanguage -= UpdateCaptureAnimationState;
    }

    private void UpdateCaptureAnimationState(int language) {
        CaptureAnimation.gameObject.SetActive(language == 0);
    }

    public void Reset() {
        UpdateRows();
    }

    public void ToggleCapture() {
        SetIsCapturing(!isCapturing.BooleanValue);
    }

    private void SetIsCapturing(bool capturing) {
        isCapturing.BooleanValue = capturing;
        CaptureAnimation.SetBool("IsCapturing", capturing);
        CaptureAnimation.SetBool("HasCaptured", false);
    }

    public void ToggleFilterMode() {
        filterModeVariable.IntegerValue = filterModeVariable.IntegerValue == 0 ? 1 : 0;
        UpdateRows();
    }

    private void UpdateRows() {
        // Whitespace is stripped, so "0A 1B" searches the same as "0A1B".
        string filterText = RemoveWhitespace(filterVariable.TextValue);
        searchFilter.UpdateFilter(filterText, (MemoryFilterMode)filterModeVariable.IntegerValue);
        if(stopOnMatch.BooleanValue && 
            searchFilter.HasFilteredTexts() && 
            isCapturing.BooleanValue) {
            SetIsCapturing(false);
            // This is set after SetIsCapturing, which clears HasCaptured, so the animator ends
            // with capturing off and captured on.
            CaptureAnimation.SetBool("HasCaptured", true);
            UpdateCaptureState.Call("Stopping capture on match");
        }
        for(int r = 0; r < textRows.Length; r++) {
            textRows[r].text = searchFilter.GetRowMemory(r);
            asciiRows[r].text = searchFilter.GetRowANSI(r, asciiRows[r].font);
        }
    }
    
    private void CreateRowUI(int rowIndex) {
        // The children at positions 1 and 2 of what GetChildren returns are taken as the hex Text
        // and the character Text, so the prefab's child order matters.
        var children = Instantiate(RowPrefab, RowsParent).GetChildren();
        textRows[rowIndex] = children[1].GetComponent<Text>();
        asciiRows[rowIndex] = children[2].GetComponent<Text>();
    }

    public void Update() {
        bool changed = false;
        // MemoryEquals compares every cell, so a copy happens only on frames where the live memory
        // differs from the snapshot.
        if(isComputerOn.BooleanValue && isCapturing.BooleanValue && !memory.MemoryEquals(DormComputerMemory.Memory)) {
            CopyDormComputerMemory();
            changed = true;
        }
        if(changed || filterVariable.TextValue != lastUpdatedFilterText) {
            UpdateRows();
        }
        // The text is recorded every frame, so each edit causes one redraw.
        lastUpdatedFilterText = filterVariable.TextValue;
    }

    private void CopyDormComputerMemory() {
        memory.CopyState(DormComputerMemory.Memory);
        // Password visibility is re-evaluated only on a copy, so it follows the snapshot, not the
        // live memory.
        isPasswordVisible.BooleanValue = IsPasswordInMemory();
    }

    private bool IsPasswordInMemory() {
        passwordFilter.UpdateFilter(memoryPassword.TextValue, MemoryFilterMode.Hex);
        return passwordFilter.HasFilteredTexts();
    }

    private static string RemoveWhitespace(string filterText) {
        return Regex.Replace(filterText, @"\s+", "");
    }

    /// <summary>
    /// Copies whether or not the computer is on or capture is active, then redraws and sets the
    /// animator's IsCapturing from the variable, which the redraw may have just turned off.
    /// </summary>
    public void SaveLoadedUpdateMemory() {
        CopyDormComputerMemory();
        UpdateRows();
        CaptureAnimation.SetBool("IsCapturing", isCapturing.BooleanValue);
    }
}
