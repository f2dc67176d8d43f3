/*
 * Sits between game events and the highlights pool, deciding when a presentation is sent on. The
 * pool is looked up in the runtime canvas of the menu named HotspotHighlight and cached once
 * found. Show drops a presentation equal to the last one sent, and ShowAll gathers every active
 * scene hotspot. Hide removes one hotspot from both the stored presentation and the pool. AC
 * events for menus, inventory deselection and game-state changes either hide everything or resend
 * the last presentation.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AC;

public class HotspotHighlightsSwitcher : MonoBehaviour {
    /// <summary>
    /// The last presentation passed to the pool; Show compares against it to skip repeats.
    /// </summary>
    HighlightsPresentation lastPresentation = new HighlightsPresentation();
    // Prevent recreating a new pool all the time, use only one instance!
    HotspotHighlightsPool highlightsPoolPrivate;
    HotspotHighlightsPool HighlightsPool {
        get {
            // A null result is not cached, so the lookup runs again on each access until the menu
            // exists.
            if (this.highlightsPoolPrivate == null)
                this.highlightsPoolPrivate = this.GetHighlightsPool();
            return this.highlightsPoolPrivate;
        }
    }

    // Keeps track of currently active presentation
    // So that we know not to skip the fading in case an object needs to be highlighted
    // E.g. the player goes to the hotspot being highlighted
    HighlightsPresentation activePresentation;


    HotspotHighlightsPool GetHighlightsPool() {
        var menu = PlayerMenus.GetMenuWithName("HotspotHighlight");
        if (menu != null) {
            return menu.LoadedRuntimeCanvas.GetComponentInChildren<HotspotHighlightsPool>();
        } else {
            return null;
        }
    }

    void OnEnable() {
        KickStarter.eventManager.OnMenuTurnOn += MenuTurnedOn;
        KickStarter.eventManager.OnMenuTurnOff += MenuTurnedOff;
        KickStarter.eventManager.OnInventoryDeselect += ItemDeselected;
        KickStarter.eventManager.OnEnterGameState += this.OnStateChanged;
    }

    void OnDisable() {
        // Unity's bool check is false once the event manager is destroyed, and unsubscribing is
        // then skipped.
        if(KickStarter.eventManager) {
            KickStarter.eventManager.OnMenuTurnOn -= MenuTurnedOn;
            KickStarter.eventManager.OnMenuTurnOff -= MenuTurnedOff;
            KickStarter.eventManager.OnInventoryDeselect -= ItemDeselected;
            KickStarter.eventManager.OnEnterGameState -= this.OnStateChanged;
        }
    }

    public void Show(HighlightsPresentation presentation) {
        // Because Show clears this, and ShowAll ends by calling Show, every ShowAll call builds
        // its hotspot list again.
        activePresentation = null;

        if (this.HighlightsPool != null) {
            if (!this.lastPresentation.Equals(presentation)) {
                // When the previous presentation showed one hotspot or none, the new one skips the
                // text fade delay. This flag is set on the caller's own object.
                if (this.lastPresentation.All != null && this.lastPresentation.All.Count <= 1)
                {
                    presentation.SkipFadeDelay = true;
                }
                this.lastPresentation = presentation;
                this.HighlightsPool.Show(presentation);
            }
        }
    }

    public void ShowAll() {
        var forceShowAll = false;
        if (activePresentation == null) {
            activePresentation = new HighlightsPresentation();
            var hotspots = KickStarter.stateHandler.SceneHotspots;
            // Keeps hotspots that are on and whose highlight is either missing or enabled. Those
            // with no highlight are later skipped by the pool.
            activePresentation.All.AddRange(hotspots.Where(x => forceShowAll || (x.IsOn() && (x.highlight == null || x.highlight.enabled))));
            activePresentation.IsShowingAll = true;
        }

        activePresentation.IsHidingSceneHighlights = PlayerMenus.AreSceneHighlightsHidden();

        // The hotspot that player interaction reports as active is marked selected within the full
        // view.
        var interactiveHotspotAhead = KickStarter.playerInteraction.GetActiveHotspot();
        if (interactiveHotspotAhead != null) {
            activePresentation.SetSelected(interactiveHotspotAhead);
        }

        Show(activePresentation);
    }

    /// <summary>
    /// Resends the last presentation after an item is deselected, so labels built for the held item
    /// are rebuilt.
    /// </summary>
    void ItemDeselected(InvItem invItem) {
        StartCoroutine(ShowLast());
    }

    IEnumerator ShowLast() {
        // ItemDeselect is called before the unity event manager triggers!
        yield return new WaitForEndOfFrame();

        // Goes straight to the pool, bypassing the equality check in Show, so the unchanged
        // presentation is still applied.
        this.HighlightsPool.Show(this.lastPresentation);
    }

    public void Hide(Hotspot hotspot, bool instant = false) {
        activePresentation = null;

        if (hotspot != null && this.HighlightsPool != null) {
            // Keeps lastPresentation in step with what the pool is showing.
            this.lastPresentation.Remove(hotspot);
            this.HighlightsPool.Hide(hotspot, instant);
        }
    }

    public void HideAll(bool instant = false) {
        // Hiding goes through Show: the pool hides every entry whose hotspot the new presentation
        // does not list, instantly if requested.
        this.Show(new HighlightsPresentation(instant));
    }

    void MenuTurnedOn(Menu _menu, bool isinstant) {
        // Menus that hide room hotspot highlights clear them both when opening and when closing.
        if(_menu.hidesRoomHotspotHighlights) {
            this.HideAll(isinstant);
            return;
        }
    }

    void MenuTurnedOff(Menu _menu, bool isinstant) {
        if(_menu.hidesRoomHotspotHighlights) {
            this.HideAll(isinstant);
            return;
        }
    }

    void OnStateChanged(GameState gamestate) {
        // Reads the state handler's current state rather than the passed value. On pause or
        // cutscene everything hides at once, and lastPresentation is reset so the next Show is
        // compared with a fresh presentation.
        if (KickStarter.stateHandler.gameState == GameState.Paused || KickStarter.stateHandler.gameState == GameState.Cutscene) {
            HighlightsPool.HideAll();
            this.lastPresentation = new HighlightsPresentation();
        }
    }
}
