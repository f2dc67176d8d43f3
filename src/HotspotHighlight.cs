/*
 * Draws one hotspot's marker and its name text in screen space. The marker is either a colored
 * point or an icon sprite, and it is placed by projecting the hotspot's world position through the
 * chosen camera. Connect binds the entry to a hotspot and lays it out. The pool then activates it,
 * and OnEnable caches the components and fades the CanvasGroup in, unless the preceding Connect
 * asked for an instant show. Hide fades out over FadeTime and then deactivates the object so the
 * pool can reuse it, while HideInstant deactivates at once. Update keeps the text's BoxCollider2D
 * matched to the text rect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Serialization;

/**
 * Controls an individual hotspot highlight entry.
 */
public class HotspotHighlight : MonoBehaviour {
    /// <summary>
    /// Length in seconds of both the fade-in and the fade-out; Fade divides elapsed time by this to
    /// get alpha.
    /// </summary>
    const float FadeTime = 0.2f;

    public Text Text;
    public Image Point;
    public Image Icon;
    public PointStates PointStates;

    [HideInInspector]
    public AC.Hotspot Hotspot;

    RectTransform textRect;
    BoxCollider2D textCollider;
    HighlightTextFader textFader;
    SetTextColor textColor;
    RectTransform rectTransform;
    CanvasGroup canvasGroup;
    Canvas canvasElement;
    Coroutine fadeRoutine;
    /// <summary>
    /// Set from presentation.Instant in Connect and read on the next OnEnable, so it only affects
    /// the fade that runs when the pool activates the object.
    /// </summary>
    bool skipFade;
    /// <summary>
    /// Asks OnGUI to clamp the text again on the next Repaint event, after SetPosition has already
    /// clamped it once.
    /// </summary>
    bool updateTextNextLateUpdate;

    RectPositioning defaultPositioning;
    RectPositioning defaultIconTextPositioning;
    /// <summary>
    /// Inverse zoom factor worked out in Connect. It is 1 at or below the reference projection size
    /// and smaller above it, and it scales both the entry position and the marker and text sizes.
    /// </summary>
    float cameraScaling;
    /// <summary>
    /// Unscaled y of the last text layout applied; UpdateTextOffset multiplies it by cameraScaling.
    /// </summary>
    float textYOffset;

    void OnEnable() {
        this.rectTransform = GetComponent<RectTransform>();
        this.textCollider = GetComponent<BoxCollider2D>();
        this.canvasGroup = GetComponent<CanvasGroup>();
        this.canvasElement = GetComponent<Canvas>();

        this.textRect = Text.GetComponent<RectTransform>();
        this.textFader = Text.GetComponent<HighlightTextFader>();
        this.textColor = Text.GetComponent<SetTextColor>();

        var middle = new Vector2(0.5f, 0.5f);
        // Both default text layouts are centered on the entry and differ only in height: 11 units
        // up for point markers and 13 for icons.
        this.defaultPositioning = new RectPositioning {
            anchorMin = middle,
            anchorMax = middle,
            pivot = middle,
            anchoredPosition = new Vector2(0, 11),
        };
        this.defaultIconTextPositioning = new RectPositioning {
            anchorMin = middle,
            anchorMax = middle,
            pivot = middle,
            anchoredPosition = new Vector2(0, 13),
        };

        // Fades in on every activation unless the last Connect requested an instant show; in that
        // case alpha jumps straight to full.
        if (!this.skipFade) {
            this.fadeRoutine = StartCoroutine(Fade(true));
        }
        else {
            this.SetAlpha(1);
        }
    }

    /// <summary>
    /// Returns the scroll camera when the pool uses it and it exists, otherwise the render camera.
    /// Connect projects hotspot world positions through this camera.
    /// </summary>
    static Camera GetCamera() {
        var scrollCam = Cameras.GetCamScroll();

        if (HotspotHighlightsPool.UseScrollCam && scrollCam != null) {
            return scrollCam;
        }
        else {
            return Cameras.GetCamRender();
        }
    }

    /// <summary>
    /// Binds the entry to the presentation's hotspot and lays out its marker and text. Returns
    /// false only when there is no icon, no TextPositionRectTransform, the default-offset case does
    /// not apply and ShowMenuHighlightOnly is set; the pool then leaves the entry inactive.
    /// </summary>
    public bool Connect(HighlightPresentation presentation) {
        var lang = AC.Options.GetLanguage();
        this.Point.color = presentation.Color;
        this.Text.text = presentation.Hotspot.GetName(lang);
        this.textColor.CurrentColor = presentation.Color;
        // With an inventory item held, the text becomes the item's prefix label, a space, and then
        // the hotspot name.
        if (presentation.ShowCombine) {
            Text.text =
                AC.KickStarter.runtimeInventory.GetHotspotPrefixLabel(
                    AC.KickStarter.runtimeInventory.SelectedItem,
                    AC.KickStarter.runtimeInventory.SelectedItem.GetFullLabel(lang),
                    lang,
                    false)
                + " "
                + Text.text;
        }

        Icon.sprite = presentation.Icon;
        // An icon is sized to its sprite's pixel rect and given the requested transparency.
        if (Icon.sprite != null) {
            this.Icon.rectTransform.sizeDelta = this.Icon.sprite.rect.size;
            Icon.SetAlpha(presentation.IconTransparency);
        }

        // Icon and point are exclusive. With an icon the point is hidden; without one the point
        // shows, using the selected or normal sprite.
        var hasIcon = presentation.Icon != null;
        this.Icon.enabled = hasIcon;
        this.Point.enabled = !hasIcon;
        this.Point.sprite = PointStates.GetSprite(presentation.IsSelected);

        // The text fader is told whether an icon is present. SkipFadeDelay is forwarded only for
        // icon entries and is passed as false for point entries.
        if (hasIcon) {
            textFader.SetVisible(presentation.ShowText, true, presentation.SkipFadeDelay);
        }
        else {
            textFader.SetVisible(presentation.ShowText, false, false);
        }

        // Selected entries override the parent canvas sorting; HideInstant clears this again.
        this.canvasElement.overrideSorting = presentation.IsSelected;
        this.skipFade = presentation.Instant;
        this.Hotspot = presentation.Hotspot;
        var pos = this.Hotspot.highlight.transform.position;

        // Icons anchor to the hotspot's custom controller icon position when it has one; otherwise
        // they use the highlight transform, as points do.
        if (hasIcon) {
            if (this.Hotspot.customControllerIconPos != null) {
                pos = this.Hotspot.customControllerIconPos.position;
            }
        }

        var renderCam = GetCamera();

        // Above the reference projection size, the factor is the size ratio minus 0.01, then
        // inverted. For example, size 10 over 5 gives 1.99 and a factor of about 0.503; at or
        // below the reference size the factor stays 1.
        this.cameraScaling = renderCam.orthographicSize > AC.CustomCamera2D.ProjectionSize
            ? renderCam.orthographicSize / AC.CustomCamera2D.ProjectionSize - 0.01f
            : 1.0f;
        this.cameraScaling = 1 / this.cameraScaling;

        // The projected screen point is scaled by the same factor and rounded to whole units
        // before becoming the anchored position.
        rectTransform.anchoredPosition = (renderCam.WorldToScreenPoint(pos) * this.cameraScaling).RoundComponents().ToVector2();

        this.Point.rectTransform.localScale = Vector3.one * this.cameraScaling;
        this.Icon.rectTransform.localScale = Vector3.one * this.cameraScaling;
        this.textRect.localScale = Vector3.one * this.cameraScaling;

        // Text layout is chosen in this order: the icon layout; then the default offset when
        // UseDefaultTextOffset and ShowMenuHighlightOnly are set and the highlight doesn't force
        // its own position; then the highlight's RectTransform layout; else the default layout
        // moved by the text transform's local position.
        if (hasIcon) {
            this.SetPosition(defaultIconTextPositioning, presentation);
        } else if (!this.Hotspot.highlight.ForceTextPosition && presentation.UseDefaultTextOffset && presentation.ShowMenuHighlightOnly) {
            this.SetPosition(defaultPositioning, presentation);
        } else if (this.Hotspot.highlight.TextPositionRectTransform != null) {
            this.SetPosition(new RectPositioning(this.Hotspot.highlight.TextPositionRectTransform), presentation);
        } else {
            if (presentation.ShowMenuHighlightOnly) {
                return false;
            } else {
                // A text transform at local position (1, 0.5) yields an anchored position of (20,
                // 10).
                this.SetPosition(
                    new RectPositioning(
                        defaultPositioning,
                        this.Hotspot.highlight.TextPositionTransform.localPosition.ToVector2() * 20f), // 20 = unit/pixels
                    presentation);
            }
        }

        // Syncs the collider now so it matches the new text layout straight away.
        this.Update();
        return true;
    }

    /// <summary>
    /// Copies a layout onto the text rect and records its y for UpdateTextOffset. Selected entries
    /// that clamp to the screen edge are clamped now and once more on the next repaint; all other
    /// entries just have their offset reapplied.
    /// </summary>
    void SetPosition(RectPositioning rectPositioning, HighlightPresentation presentation) {
        var rectTransform = Text.rectTransform;
        rectTransform.anchorMin = rectPositioning.anchorMin;
        rectTransform.anchorMax = rectPositioning.anchorMax;
        rectTransform.pivot = rectPositioning.pivot;
        rectTransform.anchoredPosition = rectPositioning.anchoredPosition;

        textYOffset = rectPositioning.anchoredPosition.y;

        if (presentation.IsSelected && presentation.ClampTextToEdge) {
            this.UpdateTextScreenClamping(this.Text, this.rectTransform.position);
            updateTextNextLateUpdate = true;
        } else {
            this.UpdateTextOffset();
        }
    }

    /// <summary>
    /// Stops any running fade first, so a fade-in and a fade-out never run together. The fade-out
    /// starts again from full alpha and deactivates the object when it finishes.
    /// </summary>
    public void Hide() {
        if (this.fadeRoutine != null) {
            StopCoroutine(this.fadeRoutine);
        }

        this.fadeRoutine = StartCoroutine(Fade(false));
    }

    /// <summary>
    /// Deactivating the object triggers OnDisable, which stops any fade still in progress.
    /// </summary>
    public void HideInstant() {
        this.canvasElement.overrideSorting = false;
        this.gameObject.SetActive(false);
    }

    void OnGUI() {
        // Acts only on the Repaint event, so each pending clamp runs once no matter how many GUI
        // events arrive that frame.
        if (this.updateTextNextLateUpdate && Event.current.type == EventType.Repaint) {
            this.UpdateTextScreenClamping(this.Text, this.rectTransform.position);
            this.updateTextNextLateUpdate = false;
        }
    }

    /// <summary>
    /// Clamps the Text rect to the edges of the screen.
    /// Does not work for Perspective renders!!
    /// </summary>
    /// <param name="text">The text object which we want to clamp to the screen</param>
    /// <param name="parentPosition">The position vector of this hotspot highlight object</param>
    public void UpdateTextScreenClamping(Text text, Vector3 parentPosition) {
        // The clamped position is pushed 1 unit along z. UpdateTextOffset then rounds x and sets y
        // from textYOffset.
        text.rectTransform.position = AC.CustomCamera2D.GetCameraClampedWorldPosition(text, parentPosition) + new Vector3(0, 0, 1);
        this.UpdateTextOffset();
    }

    // Use this after updating the text position!
    void UpdateTextOffset() {
        // Keeps the current x, rounded to a whole unit, and replaces y with the recorded offset
        // times cameraScaling; for example, an offset of 11 at factor 0.5 gives 5.5.
        this.textRect.anchoredPosition = new Vector2(
                                        Mathf.Round(this.textRect.anchoredPosition.x),
                                        (this.textYOffset * cameraScaling));
    }

    void Update() {
        // Keeps the BoxCollider2D the same size as the text rect and centered on its local
        // position.
        this.textCollider.size = this.textRect.sizeDelta;
        this.textCollider.offset = this.textRect.localPosition;
    }

    IEnumerator Fade(bool fadeIn) {
        float startTime = Time.time;
        // Alpha rises linearly with elapsed time, so 0.1 s into a fade-in gives 0.5; a fade-out
        // uses 1 minus that value.
        while ((Time.time - startTime) <= FadeTime) {
            float alpha = (Time.time - startTime) / FadeTime;
            if (!fadeIn) {
                alpha = 1.0f - alpha;
            }

            this.SetAlpha(alpha);
            yield return null;
        }

        // The loop can end short of the target, so the final alpha is set exactly. A finished
        // fade-out then deactivates the entry.
        SetAlpha(fadeIn ? 1 : 0);
        fadeRoutine = null;
        if (!fadeIn) {
            HideInstant();
        }
    }

    void SetAlpha(float alpha) {
        this.canvasGroup.alpha = alpha;
    }

    void OnDisable() {
        // A fade cut off by deactivation leaves the entry fully transparent and clears the handle,
        // so later code sees no fade running.
        if (fadeRoutine != null) {
            StopCoroutine(fadeRoutine);
            fadeRoutine = null;
            SetAlpha(0);
        }
    }

    /// <summary>
    /// Snapshot of a RectTransform's anchors, pivot and anchored position, which SetPosition
    /// applies to the text. The second constructor keeps the anchors and pivot but swaps in a new
    /// position.
    /// </summary>
    public struct RectPositioning {
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector2 pivot;
        public Vector2 anchoredPosition;

        public RectPositioning(RectTransform rect) {
            this.anchorMin = rect.anchorMin;
            this.anchorMax = rect.anchorMax;
            this.pivot = rect.pivot;
            this.anchoredPosition = rect.anchoredPosition;
        }

        public RectPositioning(RectPositioning rect, Vector2 newAnchoredPosition) {
            this.anchorMin = rect.anchorMin;
            this.anchorMax = rect.anchorMax;
            this.pivot = rect.pivot;
            this.anchoredPosition = newAnchoredPosition;
        }
    }
}
