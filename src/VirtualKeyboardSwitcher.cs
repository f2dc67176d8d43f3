using AC;
using DG.Tweening;
using HeathenEngineering.UIX;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// This class gets attached to a GameObject that holds the object containing 
/// the virtual keyboards And has a function that ties to the LanguageKeyboards class.
public class VirtualKeyboardSwitcher : Selectable
{
    //--------------------------------------
    // Fields
    //--------------------------------------

    public VirtualKeyboardExit KeyboardExit;
    public LanguageKeyboards Keyboards;
    Keyboard CurrentlyActive;
    CustomInputField inputTarget;
    bool hasStarted; // Delay our OnEnable behavior until Start (OnEnable and Start fire the same fram).


    //--------------------------------------
    // Initialize
    //--------------------------------------

    protected override void Start()
    {
        base.Start();
        hasStarted = true;

        // Disable all keyboards. This happens in case we start out on a different keyboard, and then language changes.
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }

        LanguageChanged(0);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Using a native language will cause this event to be fired when the game starts, which gives us the opportunity to update the keyboard.
        if (Application.isPlaying)
        {
            KickStarter.eventManager.OnChangeLanguage += LanguageChanged;
        }

        if (hasStarted)
        {
            LanguageChanged(0);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Remove the event tied to the language the player is using
        if (KickStarter.eventManager)
        {
            KickStarter.eventManager.OnChangeLanguage -= LanguageChanged;
        }
    }


    //--------------------------------------
    // UI update
    //--------------------------------------

    /// <summary>
    /// This function gets called when the language event fires, but also acts as a general function for destroying, setting, and connecting to the correct keyboard objects.
    /// We use this function both on language change events, and also to kickstart the keyboards on the first time this object is enabled.
    /// </summary>
    void LanguageChanged(int unused)
    {
        if (!Application.isPlaying)
        {
            return;
        }

        if (CurrentlyActive != null)
        {
            // Remove the UIX event listener because if we change keyboards we could add our listener twice.
            CurrentlyActive.CloseButton.onClick.RemoveAllListeners();
        }

        SetActive(false);
        CurrentlyActive = Keyboards.GetKeyboard();
        SetActive(true);

        // Add event listeners to the new keyboard.
        if (CurrentlyActive != null && KickStarter.playerMenus.EventSystem != null)
        {
            KickStarter.playerMenus.EventSystem.SetSelectedGameObject(CurrentlyActive.FocusKey);
            CurrentlyActive.CloseButton.onClick.AddListener(CloseKeyboard);
            inputTarget.selectionAnchorPosition = inputTarget.selectionFocusPosition = inputTarget.text.Length;

            // This is required to reattach the outputs to the new input!
            CurrentlyActive.GetComponent<KeyboardOutputManager>().SetInputTarget(inputTarget);
        }
    }


    //--------------------------------------
    // Helper
    //--------------------------------------

    /// <summary>
    /// Helper function for activating and active-setting currently active keyboard.
    /// </summary>
    void SetActive(bool shouldBeActive)
    {
        if (CurrentlyActive != null)
        {
            CurrentlyActive.gameObject.SetActive(shouldBeActive);
        }
    }

    public void SetInputTarget(CustomInputField inputField)
    {
        inputTarget = inputField;
    }

    /// <summary>
    /// Exposed function to bind to the exit button on this script.
    /// </summary>
    public void CloseKeyboard()
    {
        KeyboardExit.CloseKeyboard();
    }
}

/// <summary>
/// Holds references to the supported language keyboards
/// and exposes a function for returning the correct keyboard for the user's selected language.
/// </summary>
[System.Serializable]
public class LanguageKeyboards
{
    public Keyboard english;
    public Keyboard german;
    public Keyboard french;
    public Keyboard spanish;
    public Keyboard italian;
    public Keyboard polish;
    public Keyboard russian;
    public Keyboard brazilianPortuguese;
    public Keyboard chinese;

    Dictionary<string, Keyboard> GetDictionaryData()
    {
        Dictionary<string, Keyboard> keyboardDictionary = new Dictionary<string, Keyboard>();

        keyboardDictionary.Add("English", english);
        keyboardDictionary.Add("German", german);
        keyboardDictionary.Add("French", french);
        keyboardDictionary.Add("Spanish", spanish);
        keyboardDictionary.Add("Italian", italian);
        keyboardDictionary.Add("Polish", polish);
        keyboardDictionary.Add("Russian", russian);
        keyboardDictionary.Add("Brazilian Portuguese", brazilianPortuguese);
        keyboardDictionary.Add("Chinese", chinese);

        return keyboardDictionary;
    }

    public Keyboard GetKeyboard()
    {
        GetDictionaryData().TryGetValue(Options.GetLanguageName(), out Keyboard keyboard);

        if (keyboard != null)
        {
            return keyboard;
        }
        else
        {
            // Fallback to a default (English)
            return english;
        }
    }
}
