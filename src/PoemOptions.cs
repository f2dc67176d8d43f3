/*
 * A saveable poem slot where the player picks one of several translated options through a child
 * radial menu. A child Text shows the pick, or a default text, followed by the end separator. On
 * enable it builds the radial buttons, hides the menu instantly and refreshes the label; language
 * changes refresh the label again. A shared static event tells every enabled instance whenever one
 * toggles its menu, so the others stop being interactive while a menu is open. The selected index
 * is written to save data and restored from it.
 */
using System;
using AC;
using UnityEngine;
using UnityEngine.UI;

public class PoemOptions : Remember
{
    public string SelectedOption { get; private set; }
    public TranslationTexts Options;
    public SingleTranslationText DefaultOption;
    public string EndSeparator;
    
    /// <summary>
    /// -1 means nothing chosen yet; the label then shows DefaultOption.
    /// </summary>
    private int selectedIndex = -1;
    
    private Toggle toggle;
    private RadialMenu radialMenu;
    private Text text;
    
    /// <summary>
    /// Static, so all instances share one event; Init clears it on subsystem registration so
    /// handlers from a previous play session are dropped.
    /// </summary>
    private static Action<PoemOptions> RadialStateChanged = null;
    
    #region Init

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    private static void Init()
    {
        RadialStateChanged = null;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        
        // The base OnEnable still runs outside play mode, but menu setup and subscriptions happen
        // only while playing.
        if (!Application.isPlaying) return;
        
        EnsureComponentsLoaded();
        
        radialMenu.Init(Options.Translated);

        KickStarter.eventManager.OnChangeLanguage += OnChangeLanguage;
        RadialStateChanged += OnRadialStateChanged;
        
        // Instant hide so the menu starts closed without a visible fade.
        HideRadialMenu();
        
        // Re-applies the stored index so the label reflects it even before any click.
        SelectionChanged(selectedIndex);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        
        if (!Application.isPlaying) return;
        
        KickStarter.eventManager.OnChangeLanguage -= OnChangeLanguage;
        RadialStateChanged -= OnRadialStateChanged;
    }

    /// <summary>
    /// Lets EnsureComponentsLoaded look up the sibling and child components only on the first
    /// enable.
    /// </summary>
    private bool hasLoadedComponents = false;
    
    private void EnsureComponentsLoaded()
    {
        if (hasLoadedComponents) return;
        
        toggle = GetComponent<Toggle>();
        radialMenu = GetComponentInChildren<RadialMenu>();
        text = GetComponentInChildren<Text>();
        
        hasLoadedComponents = true;
    }

    private void OnChangeLanguage(int language)
    {
        SelectionChanged(selectedIndex);
    }

    private void OnRadialStateChanged(PoemOptions opened)
    {
        // Example: when A opens its menu, every other instance receives false and loses toggle
        // interaction and text raycasts while A keeps true; when A closes, IsActive is false so
        // all receive true again.
        ToggleTextState(!opened.radialMenu.IsActive || this == opened);
    }
    
    #endregion
    
    public void ToggleRadialMenu()
    {
        radialMenu.Toggle(!radialMenu.IsActive);
        // Raised after the toggle so handlers read the new IsActive value.
        RadialStateChanged?.Invoke(this);
    }
    
    private void HideRadialMenu()
    {
        radialMenu.Toggle(false, true);
        ToggleTextState(true);
    }

    private void ToggleTextState(bool state)
    {
        toggle.interactable = state;
        text.raycastTarget = state;
    }
    
    public TranslatedText GetSelectedText()
    {
        // Uses selectedIndex directly, so it fails while it is still -1.
        return Options.Translated[selectedIndex];
    }

    public void SelectionChanged(int index)
    {
        // Newlines are stripped only for this label; PoemRead receives the raw separator and
        // splits lines on it.
        var endSeparatorInline = EndSeparator.Replace("\n", "");
        // On -1 only SelectedOption and the label reset; selectedIndex keeps whatever value it
        // had.
        if (index == -1)
        {
            SelectedOption = "Not set";
            text.text = DefaultOption.GetTranslatedText() + endSeparatorInline;
            return;
        }
        
        selectedIndex = index;
        // OptionalKey is the value PoemLines turns into segment codes.
        SelectedOption = Options.Translated[index].OptionalKey;
        text.text = GetSelectedText().GetTranslatedText() + endSeparatorInline;
    }
    
    
    public override string SaveData()
    {
        // Only the index is stored; the label is rebuilt from it on load.
        var data = new SelectedPoemOptionData
        {
            objectID = constantID,
            savePrevented = savePrevented,
            SelectedIndex = selectedIndex
        };
        
        return Serializer.SaveScriptData(data);
    }
    
    public override void LoadData(string stringData, bool restoringSaveFile)
    {
        var data = Serializer.LoadScriptData<SelectedPoemOptionData>(stringData);
        if (data == null) return;
        
        SavePrevented = data.savePrevented;
        // When saving is prevented, the stored selection is ignored.
        if (savePrevented) return;
        
        SelectionChanged(data.SelectedIndex);
    }
    
    [Serializable]
    public class SelectedPoemOptionData : RememberData
    {
        public int SelectedIndex;
    }
}
