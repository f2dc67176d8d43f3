/*
 * Shows a controller button sprite beside a UI button and keeps it in step with the input method,
 * the parent Button, an optional covering menu and the game state. UpdateEnabled picks the sprite
 * and decides visibility. It runs on start, on enable, on input-method change events, and whenever
 * Update sees the parent's enabled state or the covering menu's visibility change. Alpha is
 * handled separately: UpdateStateAlpha halves the starting alpha outside Normal and DialogOptions,
 * or when the parent stops being interactable, unless an override alpha is set. A linked Image and
 * Text copy the icon's state.
 */
using AC;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

[ExecuteInEditMode]
public class ControllerButtonIcon : MonoBehaviour
{
    private Image image;
    public ControllerButton Button;
    public ControllerButtonImages ButtonImages;
    public Image connectedOtherImage;
    public Text connectedText;
    public bool enabledBasedOnParentButton = false;
    public bool alwaysFullOpacity = false;

    private float initialAlpha;
    private float? overrideAlpha;

    /// <summary>
    /// Outside play mode the settings manager is not read, and the editor preview always behaves as
    /// keyboard-or-controller.
    /// </summary>
    private static AC.InputMethod CurrentInputMethod
    {
        get
        {
            if (!Application.isPlaying)
            {
                return AC.InputMethod.KeyboardOrController;
            }
            else
            {
                return AC.KickStarter.settingsManager.inputMethod;
            }
        }
    }

    private Button parentButton;
    private bool parentWasEnabled;
    private bool parentWasInteractable;
    public string CoveringMenu;
    private bool coveringMenuWasOn;

    private bool ParentButtonUsedAndEnabled
    {
        get
        {
            return !enabledBasedOnParentButton || ParentEnabled;
        }
    }

    private bool ParentEnabled
    {
        get
        {
            // A parent whose image alpha is near zero counts as disabled, so a faded-out button
            // hides its icon too.
            return this.parentButton != null && parentButton.enabled && (parentButton.image == null || parentButton.image.color.a > 0.00001f);
        }
    }

    private bool ParentInteractable
    {
        get
        {
            return this.parentButton != null && parentButton.interactable;
        }
    }

    void Start()
    {
        image = GetComponent<Image>();
        parentButton = this.transform.parent.GetComponent<Button>();
        // Captured once, and every fade is computed from this value, so halving never compounds:
        // 0.8 becomes 0.4, never 0.2.
        initialAlpha = image.color.a;
        UpdateEnabled(CurrentInputMethod);
    }

    void Update()
    {
        // In the editor the sprite is refreshed every frame, so changes to Button or ButtonImages
        // show at once.
        if (!Application.isPlaying)
        {
            SetButtonImage();
        }

        bool currentlyEnabled = ParentEnabled;
        bool currentlyCovered = IsCoveringMenuVisible();
        // Acts only on a change, compared against parentWasEnabled and coveringMenuWasOn, which
        // UpdateEnabled itself refreshes.
        if ((enabledBasedOnParentButton && currentlyEnabled != parentWasEnabled) || currentlyCovered != coveringMenuWasOn)
        {
            // Parent button got enabled/disabled, need to updated
            UpdateEnabled(CurrentInputMethod);
        }

        // Parent interactability is compared against last frame's value, so the fade is applied
        // only on the frame it flips.
        if (ParentInteractable != parentWasInteractable)
        {
            UpdateStateAlpha(!ParentInteractable);
        }
        parentWasInteractable = ParentInteractable;
    }

    private void SetButtonImage()
    {
        image.sprite = ButtonImages.GetButtonImage(Button);
        // Sizes the rect to the sprite's own rect size.
        image.rectTransform.sizeDelta = image.sprite.rect.size;
    }

    void OnEnable()
    {
        RewiredInputListener.InputMethodChanged += UpdateEnabled;
        if (Application.isPlaying)
        {
            KickStarter.eventManager.OnEnterGameState += this.GameStateChanged;
        }

        if (!Application.isPlaying)
        {
            return;
        }

        // Applies the current game state and input method now, instead of waiting for the next
        // change event.
        this.GameStateChanged(KickStarter.stateHandler.gameState);
        UpdateEnabled(ControllerButtonIcon.CurrentInputMethod);
    }

    void OnDisable()
    {
        RewiredInputListener.InputMethodChanged -= UpdateEnabled;
        if (KickStarter.eventManager)
        {
            KickStarter.eventManager.OnEnterGameState -= this.GameStateChanged;
        }
    }

    private void UpdateEnabled(AC.InputMethod inputMethod)
    {
        if (image == null)
        {
            // Happens if it's just been destroyed
            return;
        }

        SetButtonImage();
        // The icon shows only when keyboard-or-controller input is active, no covering menu is on,
        // and the parent is enabled whenever enabledBasedOnParentButton is set.
        bool shouldEnable = ParentButtonUsedAndEnabled && !IsCoveringMenuVisible() && inputMethod == AC.InputMethod.KeyboardOrController;
        image.enabled = shouldEnable;
        parentWasEnabled = ParentEnabled;
        coveringMenuWasOn = IsCoveringMenuVisible();
        SetConnectedElementsState();
    }

    private bool IsCoveringMenuVisible()
    {
        if (string.IsNullOrEmpty(CoveringMenu)) return false;

        Menu menu = PlayerMenus.GetMenuWithName(CoveringMenu);
        return menu != null && menu.IsEnabled();
    }

    private void GameStateChanged(GameState gamestate)
    {
        bool fade = gamestate != GameState.Normal && gamestate != GameState.DialogOptions;
        UpdateStateAlpha(fade);
    }

    private void UpdateStateAlpha(bool shouldFade)
    {
        // While an override is set, state fades are skipped; ResetAlphaOverride does not restore
        // alpha itself, the next fade call does.
        if (overrideAlpha != null)
        {
            return;
        }

        float alpha = initialAlpha;
        if (!alwaysFullOpacity && shouldFade)
        {
            alpha *= 0.5f;
        }
        if (image != null)
        {
            image.SetAlpha(alpha);
        }
    }

    public void OverrideAlpha(float alpha)
    {
        if (image == null)
        {
            // Happens if it's just been destroyed
            return;
        }

        this.overrideAlpha = alpha;
        this.image.SetAlpha(alpha);
    }

    public void ResetAlphaOverride()
    {
        this.overrideAlpha = null;
    }

    private void SetConnectedElementsState()
    {
        if (connectedOtherImage)
        {
            connectedOtherImage.enabled = image.enabled;
        }
        if (connectedText)
        {
            connectedText.enabled = image.enabled;
            // The text copies the icon alpha only when UpdateEnabled runs; later fades do not
            // reach it.
            connectedText.SetAlpha(image.color.a);
        }
    }
}
