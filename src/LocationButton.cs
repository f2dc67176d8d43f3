/*
 * A travel-screen button bound to one LocationInfo; it greys itself out when the location is
 * flagged or isn't available at the current in-game time of day. ConnectLocation picks a weather
 * sprite, stores the action list overrides, fills the matching menu button's label and line ID and
 * applies the greyed look. Start gives the image its own material copy. Hovering and controller
 * selection animate the margins of the inner container.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using AC;

/// <summary>
/// Contains methods for operating on location buttons
/// </summary>
public class LocationButton : Button {

    public CanvasGroup CanvasGroup;
    public Image LocationImage;
    public RectTransform Container;
    /// <summary>
    /// Looked up from the "Locations" menu by this object's name on every access, so the menu
    /// element must share that name.
    /// </summary>
    public MenuButton MenuButton => PlayerMenus.GetElementWithName("Locations", name) as MenuButton;
    public int SelectedMargin, UnselectedMargin;
    public float GreyedOutAlpha = 0.5f;
    public Material GreyedOutMaterial, NotGreyedOutMaterial;

    [System.NonSerialized]
    public LocationInfo Location;

    /// <summary>Overrides the standard available location</summary>
    [System.NonSerialized]
    public CallAL availableOverride;
    /// <summary>Overrides the standard unavailable location</summary>
    [System.NonSerialized]
    public CallAL unavailableOverride;

    private int currentMargin;
    private Material materialCopy;

    public bool IsGreyedOut() {
        TimeOfDay currentTimeOfDay = Utility.GetIngameTimeOfDay();

        // For example, a DayTime location is greyed at night, while an AnyTime location is greyed
        // only if bGreyedOut is set.
        return Location.bGreyedOut || (Location.WhenAvailable != currentTimeOfDay && Location.WhenAvailable != TimeOfDay.AnyTime);
    }

    protected override void Start() {
        // The private copy replaces the shared material and is destroyed in OnDestroy.
        materialCopy = new Material(LocationImage.material);
        LocationImage.material = materialCopy;
        LoadColors();

        // Location may still be unset here if ConnectLocation hasn't run yet.
        if (Location != null)
            SetGreyedState(IsGreyedOut());
    }

    bool loadedColors = false;
    ColorBlock defaultColors, greyedOutColors;
    void LoadColors() {
        // The button's colors are captured once, so repeated greying always scales from the
        // originals instead of compounding.
        if (loadedColors)
            return;

        defaultColors = colors;
        greyedOutColors = colors;
        // Multiplying scales every channel, alpha included: a white normal color of (1,1,1,1)
        // becomes (0.6,0.6,0.6,0.6).
        greyedOutColors.normalColor *= 0.6f;
        greyedOutColors.highlightedColor *= 0.6f;
        greyedOutColors.pressedColor *= 0.6f;

        loadedColors = true;
    }

    protected override void OnDestroy() {
        Destroy(materialCopy);
        base.OnDestroy();
    }

    /// <summary>
    /// Connects a location and map button together
    /// </summary>
    public void ConnectLocation(LocationInfo location, LocationButtonInfo buttonInfo, int lineID) {
        Location = location;

        // The greyed state is worked out from the newly assigned location before any visuals
        // change.
        bool isGreyedOut = IsGreyedOut();

        if (buttonInfo != null) {
            // Change Sprite
            var weather = (Weather)GlobalVariables.GetVariable(1).IntegerValue;
            switch (weather) {
                case Weather.Cloudy:
                    LocationImage.sprite = buttonInfo.CloudySprite; break;
                case Weather.Night:
                    LocationImage.sprite = buttonInfo.NightSprite; break;
                case Weather.Rainy:
                    LocationImage.sprite = buttonInfo.RainSprite; break;
                default:
                    break;
            }

            //set override locations
            availableOverride = buttonInfo.AvailableOverride;
            unavailableOverride = buttonInfo.UnavailableOverride;
        }
        // MenuButton is looked up again on each of these accesses.
        MenuButton.isClickable = true;
        MenuButton.IsVisible = true;
        MenuButton.label = location.Name;
        MenuButton.hotspotLabel = MenuButton.label;

        MenuButton.lineID = lineID;
        MenuButton.hotspotLabelID = MenuButton.lineID;

        // currentMargin is set first, so the tween started by SetContainerMargin runs from the
        // unselected margin to the unselected margin.
        currentMargin = UnselectedMargin;
        SetContainerMargin(UnselectedMargin);

        SetGreyedState(isGreyedOut);
    }

    public IEnumerator FadeIn(float duration) {
        // Fades to GreyedOutAlpha for unavailable locations and to full opacity otherwise; the
        // coroutine waits for the tween to finish.
        yield return CanvasGroup.DOFade(IsGreyedOut() ? GreyedOutAlpha : 1, duration).WaitForCompletion();
    }

    public void FadeInInstant() {
        CanvasGroup.alpha = IsGreyedOut() ? GreyedOutAlpha : 1;
    }

    public void FadeOutInstant() {
        CanvasGroup.alpha = 0;
    }

    void SetGreyedState(bool isGreyedOut) {
        LoadColors();

        LocationImage.material = isGreyedOut ? GreyedOutMaterial : NotGreyedOutMaterial;
        LocationImage.color = isGreyedOut ? Color.white * 0.8f : Color.white;
        // Swaps the whole ColorBlock for the dimmed copy or the original copy captured by
        // LoadColors.
        colors = isGreyedOut ? greyedOutColors : defaultColors;
    }

    #region Hover behaviour
    public override void OnPointerEnter(PointerEventData eventData) {
        // The margin animation runs only for interactable buttons, while the base handling runs
        // either way.
        if (interactable) {
            ShowSelected();
        }

        base.OnPointerEnter(eventData);
    }

    public override void OnPointerExit(PointerEventData eventData) {
        if (interactable) {

            ShowDeselected();
        }

        base.OnPointerExit(eventData);
    }

    public void ShowSelected() {
        SetContainerMargin(SelectedMargin);
    }

    public void ShowDeselected() {
        SetContainerMargin(UnselectedMargin);
    }

    private void SetContainerMargin(int newMargin) {
        // Tweens over 0.2 s from the previous margin and insets the container equally on all
        // sides; a margin of 10 gives offsetMin (10,10) and offsetMax (-10,-10).
        DOVirtual.Int(currentMargin, newMargin, 0.2f, (value) => {
            Container.offsetMin = new Vector2(value, value);
            Container.offsetMax = new Vector2(-value, -value);
        });

        // Updated at once, so a call made before the tween ends starts from this target, not from
        // the value currently on screen.
        currentMargin = newMargin;
    }
    #endregion
}
