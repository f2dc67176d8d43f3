/*
 * Switches between hotspot-inquiry mode and normal play, with the mode flag kept statically on
 * Notebook. SetConnections must run first, because TurnOn, TurnOff and Update use the stored
 * notebook, menu and portraits. ToggleMode flips the flag and takes the animated path, while
 * SetModeInstant applies the current flag without animation. Either path sets the inquiry mode on
 * the hotspots, blocks or restores movement, swaps the button sprites and slides the notebook out
 * or in. Menu events and Update keep highlights shown while the notebook menu is on in inquiry
 * mode.
 */
using AC;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

public class HotspotInquiryMode : MonoBehaviour
{
    public AnimatedRectTransformMove notebookSlider;
    public Image toDisableOnInquiry;
    public Button inquiryButton;
    public HotspotInquiryImages images;

    private Notebook notebook;
    private Menu notebookUI;
    private Portraits portraits;

    public void OnEnable() {
        KickStarter.eventManager.OnMenuTurnOn += MenuTurnOn;
        KickStarter.eventManager.OnMenuTurnOff += MenuTurnOff;
    }

    public void OnDisable() {
        KickStarter.eventManager.OnMenuTurnOn -= MenuTurnOn;
        KickStarter.eventManager.OnMenuTurnOff -= MenuTurnOff;
    }

    private void MenuTurnOff(Menu _menu, bool isinstant) {
        if (_menu == notebookUI && Notebook.IsInInquiryMode) {
            KickStarter.hotspotHighlights.HideAll(false);
        }
    }

    private void MenuTurnOn(Menu _menu, bool isinstant) {
        if (_menu == notebookUI && Notebook.IsInInquiryMode) {
            KickStarter.hotspotHighlights.ShowAll();
        }
    }

    public void Update() {
        // Runs every frame the game is not paused and re-shows the highlights so they stay
        // visible. Because of short-circuiting, notebookUI is read only once the flag is set.
        if (Notebook.IsInInquiryMode && notebookUI.IsOn() && KickStarter.stateHandler.gameState != GameState.Paused) {
            KickStarter.hotspotHighlights.ShowAll();
        }
    }

    public void SetConnections(Portraits portraits, Notebook notebook, Menu notebookUI) {
        this.notebook = notebook;
        this.portraits = portraits;
        this.notebookUI = notebookUI;
    }

    public void ToggleMode() {
        Notebook.IsInInquiryMode = !Notebook.IsInInquiryMode;
        
        if (Notebook.IsInInquiryMode) {
            TurnOn(false);
            Utility.TutorialTrigger(nameof(Tutorial.TutorialHotspotInquiry));
        } else {
            TurnOff(false);
        }
    }

    private void TurnOn(bool instant) {
        UpdateInquiryHotspot(true);
        
        portraits.HidePortraits(false);
        // Keeps this image from catching UI raycasts while inquiry mode is on.
        toDisableOnInquiry.raycastTarget = false;
        
        if (Notebook.IsNotebookVisible() && !Notebook.OnlyShowInquiry) {
            notebook.UpdatePagingButtonVisibility(true);
        }
        
        KickStarter.hotspotHighlights.ShowAll();
        KickStarter.stateHandler.SetMovementSystem(false);

        if (Notebook.OnlyShowInquiry) {
            images.SetInquiryOnlyCloseImages(inquiryButton);
        } else {
            images.SetNotebookReturnImages(inquiryButton);
        }

        if (instant) {
            notebookSlider.MoveOutInstant();
        } else {
            notebookSlider.MoveOut(0.0f);
        }
    }

    private void TurnOff(bool instant) {
        UpdateInquiryHotspot(false);

        if (Notebook.IsInDialog && !Notebook.OnlyShowInquiry) {
            notebook.DisplayPortraits();
        }

        if (Notebook.IsNotebookVisible()) {
            notebook.UpdatePagingButtonVisibility(Notebook.OnlyShowInquiry);
        }

        toDisableOnInquiry.raycastTarget = true;
        KickStarter.hotspotHighlights.HideAll(false);
        KickStarter.stateHandler.SetMovementSystem(true);

        // In inquiry-only mode, the button images and the notebook slider stay as TurnOn left
        // them.
        if (Notebook.OnlyShowInquiry) {
            return;
        } 
        
        images.SetNotebookInquiryImages(inquiryButton);

        if (instant) {
            notebookSlider.MoveInInstant();
        } else {
            notebookSlider.MoveIn(0.0f);
        }
    }

    public void SetModeInstant() {
        if (Notebook.IsInInquiryMode) {
            TurnOn(true);
        } else {
            TurnOff(true);
        }

        // Runs after either branch, so highlights are hidden at once even in inquiry mode. Update
        // shows them again on a later frame if the notebook menu is on and the game is not paused.
        KickStarter.hotspotHighlights.HideAll(true);
    }

    private void UpdateInquiryHotspot(bool isInInquiryMode) {
        // FindObjectsOfType returns only active hotspots, so inactive ones keep their previous
        // mode.
        Hotspot[] hotspots = FindObjectsOfType<Hotspot>();
        
        foreach (Hotspot hotspot in hotspots) {
            hotspot.SetInquiryMode(isInInquiryMode);
        }

        if (!Notebook.IsInDialog) {
            return;
        }
            
        Hotspot dialogHs = notebook.GetDialogChar().GetComponentInChildren<Hotspot>();

        if (dialogHs == null) {
            return;
        }

        // The dialog character's own hotspot is turned off during inquiry and turned back on
        // afterwards.
        if (isInInquiryMode) {
            dialogHs.TurnOff();
        } else {
            dialogHs.TurnOn();
        }
    }
}
