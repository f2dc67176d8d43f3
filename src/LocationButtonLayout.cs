/*
 * Drives the travel screen. On enable in the "TravelScreen" scene it runs a cutscene that shows
 * already-seen locations at once, then fades in newly unlocked ones one by one and saves the seen
 * list. Buttons are filled in order, so the nth unlocked location uses the nth child button.
 * Skipping, or finishing a save load, stops the fade and shows every unlocked location. A click on
 * the "Locations" menu runs an action list chosen by availability and per-button overrides, and
 * PlaySceneChange starts the ride to the button's scene.
 */
using System.Collections.Generic;
using AC;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// Controls description of buttons on screen
/// Also fades in the buttons of newly unlocked locations
/// </summary>
public class LocationButtonLayout : MonoBehaviour {

    public float fadeInDur;
    /// <summary>
    /// Indexed in parallel with LocationHandler.lLocations and sized from its length when this
    /// component is created.
    /// </summary>
    public LocationButtonInfo[] locationButtonInfos = new LocationButtonInfo[LocationHandler.lLocations.Length];

    private List<LocationButton> buttons = new List<LocationButton>();

    public CallAL AvailableLocationAL, UnavailableLocationAL, RideOff;

    private float m_ActualWidth;

    void LoadLocationButtons() {
        // Buttons are gathered once, on the first enable.
        if (buttons.Count == 0) {

            buttons = GetComponentsInChildren<LocationButton>().ToList();
        }
    }

    bool bFadingSprites = false;
    Coroutine fadeInCoroutine;
    IEnumerator FadeInSprites() {
        bFadingSprites = true;
        var locations = LocationsAvailability.GetLocations();

        KickStarter.playerMenus.FindFirstSelectedElement(null);

        KickStarter.stateHandler.StartCutscene();


        // Show all the previously unlocked locations
        ShowLocationsInstantly(locations.PreviouslyUnlocked);

        // Newly unlocked locations take the buttons after the previously unlocked ones: with 3
        // previous and 2 new, the new ones go to buttons[3] and buttons[4].
        int shownLocations = locations.PreviouslyUnlocked.Count;

        // Actually fade in the new ones
        if (locations.NewlyUnlocked.Count > 0) {
            // wait before fading in new locations
            yield return new WaitForSeconds(1.6f);

            foreach (var location in locations.NewlyUnlocked) {
                ConnectLocationToButton(location, buttons[shownLocations]);
                yield return buttons[shownLocations].FadeIn(fadeInDur);
                shownLocations++;
            }

            // Saved only after every new fade has finished. If OnSkip stops the coroutine, that
            // path saves instead; if disabling stops it, nothing is saved and the new locations
            // fade in again next time.
            SaveShownLocations(locations.AllUnlocked);
        }


        KickStarter.stateHandler.EndCutscene();
        bFadingSprites = false;
        yield return null;
    }

    void ShowLocationsInstantly(List<LocationInfo> locations) {
        // makes all non-previously unlocked locations transparent
        foreach (var button in buttons)
            button.FadeOutInstant();

        // Location i goes to button i, and buttons past the list stay at zero alpha from the loop
        // above.
        for (int i = 0; i < locations.Count; i++) {
            ConnectLocationToButton(locations[i], buttons[i]);
            buttons[i].FadeInInstant();
        }
    }

    private void ConnectLocationToButton(LocationInfo location, LocationButton button) {
        // The location's position in lLocations selects both its button info and its translation
        // ID. IndexOf matches by reference here, since LocationInfo doesn't override Equals.
        var index = System.Array.IndexOf(LocationHandler.lLocations, location);
        int translationID = LocationHandler.Instance.translationIDs.GetTranslation(index);
        button.ConnectLocation(location, locationButtonInfos[index], translationID);
    }

    /// <summary> Saves the unlocked locations for when player revisits travel screen </summary>
    void SaveShownLocations(List<LocationInfo> locations) {
        var indexes = locations.Select(x => System.Array.IndexOf(LocationHandler.lLocations, x));
        // Local variable 0 stores the indices joined by commas, such as "0,3,5", which
        // LocationsAvailability.GetLocations reads back as the previously unlocked list.
        AC.LocalVariables.SetStringValue(0, string.Join(',', indexes));
    }

    public void OnSkip() {
        if (bFadingSprites) {
            if (fadeInCoroutine != null) {
                StopCoroutine(fadeInCoroutine);
                fadeInCoroutine = null;
            }

            ShowAllUnlockedLocations();

            bFadingSprites = false;
            KickStarter.stateHandler.EndCutscene();
        }

        if (KickStarter.stateHandler.gameState == GameState.Cutscene) {
            KickStarter.playerMenus.FindFirstSelectedElement(null);
        }
    }

    public void ShowAllUnlockedLocations() {
        var locations = LocationsAvailability.GetLocations();
        ShowLocationsInstantly(locations.AllUnlocked);
        SaveShownLocations(locations.AllUnlocked);
    }

    public void Update() {
        if (KickStarter.playerInput.InputGetButtonDown("EndCutscene")) {
            OnSkip();
        }
    }


    void OnEnable() {
        LoadLocationButtons();
        KickStarter.eventManager.OnMenuElementClick += OnMenuElementClick;
        KickStarter.eventManager.OnFinishLoading += OnLoaded;

        if (UnityVersionHandler.GetCurrentSceneName() == "TravelScreen") {
            fadeInCoroutine = StartCoroutine(FadeInSprites());
        }
    }

    void OnDisable() {
        // Stop fading coroutine if travel screen is switched out
        if (bFadingSprites && fadeInCoroutine != null) {
            StopCoroutine(fadeInCoroutine);
            fadeInCoroutine = null;
            KickStarter.stateHandler.EndCutscene();
        }

        if (KickStarter.eventManager) {
            KickStarter.eventManager.OnMenuElementClick -= OnMenuElementClick;
            KickStarter.eventManager.OnFinishLoading -= OnLoaded;
        }
    }

    /// <summary>
    /// On finishing loading a save file, stop fading and show all unlocked locations
    /// </summary>
    void OnLoaded() {
        // Forces the skip path, so a finished load always shows and saves every unlocked location
        // and calls EndCutscene.
        bFadingSprites = true;
        OnSkip();
    }

    public void OnMenuElementClick(Menu _menu, MenuElement _element, int _slot, int buttonPressed) {
        var button = _element as MenuButton;

        if (_menu.title == "Locations" && button) {
            // Single throws unless exactly one button maps to the clicked element.
            var locationButton = buttons.Single(x => x.MenuButton == button);
            CallAL actionList = GetButtonActionList(locationButton);
            // Parameter 0 receives the button's GameObject, the same kind of object
            // PlaySceneChange looks up.
            actionList.SetParameter(0, locationButton.gameObject);

            actionList.Call("Location button clicked");
        }
    }

    CallAL GetButtonActionList(LocationButton location) {
        // A greyed button uses its unavailable override when one is set and otherwise the layout
        // default; an available button chooses the same way.
        if (location.IsGreyedOut()) {
            if (location.unavailableOverride)
                return location.unavailableOverride;
            else
                return UnavailableLocationAL;
        } else {
            if (location.availableOverride)
                return location.availableOverride;
            else
                return AvailableLocationAL;
        }
    }

    public void PlaySceneChange(GameObject button) {
        var locationButton = buttons.Single(x => x.gameObject == button);

        locationButton.ShowDeselected();

        // Parameter 0 of RideOff receives the destination scene name.
        RideOff.SetParameter(0, locationButton.Location.SceneName);
        RideOff.Call("Location scene change started");
    }
}
