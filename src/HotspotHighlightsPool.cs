/*
 * Keeps a set of reusable HotspotHighlight entries and binds them to the hotspots listed in a
 * HighlightsPresentation. Show first picks the scroll camera or the render camera, then hides
 * entries whose hotspot is no longer listed. It then builds a HighlightPresentation for each
 * listed hotspot, choosing color, icon, transparency and text visibility. usedHighlights is kept
 * to at most one entry per hotspot, which the SingleOrDefault lookups depend on. Hidden entries go
 * back to freeHighlights but are reused only once inactive, so an entry still fading out is not
 * picked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AC;

public class HotspotHighlightsPool : MonoBehaviour {

    public GameObject HotspotHighlightTemplate;
    public Color NormalColor, UnselectedColor, SelectedColor;
    public float UnselectedTransparency, TriggerIconTransparency;
    public AimIcons LookAt, WalkTo;
    public Sprite InventoryCombine;

    /// <summary>
    /// Entries currently bound to a hotspot. Show reconnects an existing entry rather than adding a
    /// second one for the same hotspot.
    /// </summary>
    readonly List<HotspotHighlight> usedHighlights  = new List<HotspotHighlight>();
    /// <summary>
    /// Entries are added here when created and again each time they are hidden; GetFreeHighlight
    /// picks by activeSelf, not by membership.
    /// </summary>
    readonly List<HotspotHighlight> freeHighlights  = new List<HotspotHighlight>();

    Transform highlightsRoot;
    SetupUIRenderCam setupRenderCam;
    /// <summary>
    /// Read by HotspotHighlight.GetCamera to choose the camera that projects hotspot positions; it
    /// is only set in Show.
    /// </summary>
    public static bool UseScrollCam { get; private set; }

    public void OnEnable() {
        this.highlightsRoot = this.transform.Find("Pool");

        if (this.setupRenderCam == null) {
            this.setupRenderCam = this.transform.GetComponent<SetupUIRenderCam>();
        }
    }

    public void Show(HighlightsPresentation presentation) {
        // Nothing changes while the game is paused, including the camera choice.
        if (KickStarter.stateHandler.gameState == GameState.Paused) {
            return;
        }
        if (!presentation.NoCamChange) {
            bool oldUseScrollCam = UseScrollCam;
            // When scene highlights are hidden, the render camera is used instead of the scroll
            // camera.
            UseScrollCam = !PlayerMenus.AreSceneHighlightsHidden();
            setupRenderCam.MoveToCamera(UseScrollCam);

            // Switching away from an existing scroll camera with no hotspots left to show makes
            // the hide instant.
            if (!UseScrollCam && oldUseScrollCam != UseScrollCam && Cameras.GetCamScroll() != null && presentation.All.Count == 0) {
                presentation.Instant = true;
            }
        }

        // Stale entries are released first, so any that are hidden instantly can be reused by new
        // hotspots in the same call.
        this.HideNoLongerVisible(presentation);
        this.ShowHotspots(presentation);
    }

    public void HideAll() {
        // Free entries may still be fading out, so each one is deactivated immediately.
        foreach (var highlight in freeHighlights) {
            highlight.HideInstant();
        }
        // Each Hide removes the entry from usedHighlights, which is what ends this loop.
        while (usedHighlights.Count > 0) {
            var usedHighlight = usedHighlights[0];
            Hide(usedHighlight, true);
        }
    }

    public void Hide(Hotspot hotspot, bool instant = false) {
        // SingleOrDefault throws if two entries match, so this relies on there being one entry per
        // hotspot.
        var highlight = usedHighlights.SingleOrDefault(x => x.Hotspot == hotspot);
        if (highlight != null) {
            Hide(highlight, instant);
        }
    }

    void HideNoLongerVisible(HighlightsPresentation presentation) {
        int i = 0;
        // The index only advances when an entry stays, because Hide removes the current entry and
        // shifts the rest down.
        while (i < usedHighlights.Count) {
            var hotspot = usedHighlights[i];
            if (!presentation.All.Contains(hotspot.Hotspot)) {
                Hide(hotspot, presentation.Instant);
            }
            else {
                i += 1;
            }
        }
    }

    void ShowHotspots(HighlightsPresentation presentation) {
        // One HighlightPresentation is refilled for each hotspot and handed to Show, which reads
        // it at once. The fields set here are shared by every hotspot in the call.
        var p = new HighlightPresentation {
            ShowMenuHighlightOnly = PlayerMenus.AreSceneHighlightsHidden(),
            UseDefaultTextOffset = presentation.All.Count == 1,
            Instant = presentation.Instant,
            ClampTextToEdge = !presentation.IsShowingAll,
        };
        foreach (var hotspot in presentation.All) {
            p.Hotspot = hotspot;
            p.Color = this.SelectedColor;
            p.ShowText = false;
            // The combine label needs three things: a held item, a hotspot with
            // ignoreInventoryItemsWithController off, and a focused view rather than the show-all
            // one.
            p.ShowCombine = KickStarter.runtimeInventory.SelectedItem != null &&
                            !hotspot.ignoreInventoryItemsWithController &&
                            !presentation.IsShowingAll;
            p.SkipFadeDelay = presentation.SkipFadeDelay || hotspot == presentation.PlayerMovingTo;

            var isPlayerTarget = presentation.PlayerMovingTo == hotspot;
            // The hotspot the player is walking to counts as selected, even when another hotspot
            // is the Selected one.
            p.IsSelected = presentation.Selected == hotspot || isPlayerTarget;

            if (presentation.ShowIcons) {
                var onlyHotspot = presentation.All.Count == 1;

                p.Icon = GetIcon(hotspot, p.IsSelected);
                // A lone hotspot that isn't the walk target uses TriggerIconTransparency.
                // Otherwise, selected icons are fully opaque and the rest use
                // UnselectedTransparency.
                if (onlyHotspot && !isPlayerTarget) {
                    p.IconTransparency = TriggerIconTransparency;
                } else {
                    p.IconTransparency = p.IsSelected ? 1.0f : UnselectedTransparency;
                }

                // && binds before ||, so text shows for a selected hotspot among several, or for
                // the walk target; a lone selected hotspot that isn't the target shows no text.
                p.ShowText = p.IsSelected && !onlyHotspot || isPlayerTarget;
            }
            else if (!presentation.IsShowingAll && !p.IsSelected && presentation.Selected != null) {
                p.Color = UnselectedColor;
            }

            Show(p);
        }
    }

    /// <summary>
    /// For a selected hotspot, a held item gives the combine sprite, and otherwise its custom icon
    /// is used if set. Failing both, the first use button picks the walk or look set; for example,
    /// a WalkToMarker button gives WalkTo.Select when the hotspot is selected.
    /// </summary>
    Sprite GetIcon(Hotspot hotspot, bool isSelected) {
        if (isSelected) {
            if (KickStarter.runtimeInventory.SelectedItem != null && !hotspot.ignoreInventoryItemsWithController) {
                return InventoryCombine;
            }
            if (hotspot.customControllerIcon != null) {
                return hotspot.customControllerIcon;
            }
        }

        var icons = LookAt;
        var useButton = hotspot.useButtons.FirstOrDefault();
        if (useButton != null) {
            if (useButton.playerAction == PlayerAction.WalkTo || useButton.playerAction == PlayerAction.WalkToMarker)
                icons = WalkTo;
        }

        return isSelected ? icons.Select : icons.Normal;
    }

    void Show(HighlightPresentation presentation) {
        var existingOne = IsHotspotShown(presentation.Hotspot);
        // A hotspot already shown is updated in place. Its Connect result is ignored, so the entry
        // stays in use.
        if (existingOne != null) {
            existingOne.Connect(presentation);
            return;
        }

        // Hotspots without a highlight component get no entry. If Connect fails, the fetched entry
        // stays inactive and free for reuse.
        if (presentation.Hotspot.highlight != null) {
            var highlight = GetFreeHighlight();
            if (highlight.Connect(presentation)) {
                highlight.gameObject.SetActive(true);
                usedHighlights.Add(highlight);
            }
        }
    }

    HotspotHighlight GetFreeHighlight() {
        // An entry is reusable once it is inactive. A newly created instance joins the free list
        // and stays inactive until Show activates it after Connect.
        var free = freeHighlights.FirstOrDefault(x => !x.gameObject.activeSelf);
        if (free == null) {
            free = Instantiate(this.HotspotHighlightTemplate, this.highlightsRoot).GetComponent<HotspotHighlight>();
            freeHighlights.Add(free);
            free.gameObject.SetActive(false);
        }

        return free;
    }

    void Hide(HotspotHighlight used, bool instant) {
        // The entry leaves usedHighlights at once, even while it fades, so a new Show for the same
        // hotspot gets a different entry.
        freeHighlights.Add(used);
        usedHighlights.Remove(used);
        if (instant) {
            used.HideInstant();
        }
        else {
            used.Hide();
        }
    }

    HotspotHighlight IsHotspotShown(Hotspot hotspot) {
        return usedHighlights.SingleOrDefault(used => used.Hotspot == hotspot);
    }
}
