// Stand-in for Adventure Creator's hotspots: Hotspot with its use/inventory buttons, Button, Interaction, Highlight, PlayerInteraction, DetectHotspots (AC stand-in; see README).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AC
{
    // A scene ActionList run by a hotspot button.
    public partial class Interaction : ActionList
    {
    }

    // One interaction of a hotspot: what runs (scene Interaction or asset), and what the player does first.
    [System.Serializable]
    public partial class Button
    {
        public Interaction interaction;
        public ActionListAsset assetFile;
        public bool isBlocking;
        public PlayerAction playerAction = PlayerAction.DoNothing;
        public bool isDisabled;
        public int invID;
        public int iconID = -1;
        public string noteName = "";

        public bool IsEmpty() { return interaction == null && assetFile == null; }

        // Runs the scene interaction, or else the asset.
        public void Run()
        {
            if (interaction != null)
            {
                interaction.Interact();
            }
            else if (assetFile != null)
            {
                assetFile.Interact();
            }
        }
    }

    // Something in the scene the player can use, or use an item on.
    public partial class Hotspot : MonoBehaviour
    {
        public string hotspotName = "";
        public int lineID = -1;
        public List<Button> useButtons = new List<Button>();
        public List<Button> invButtons = new List<Button>();
        public Button unhandledInvButton = new Button();
        public List<Button> noteInteractions = new List<Button>();
        public Highlight highlight;
        public Marker walkToMarker;
        public Sprite customControllerIcon;
        public Transform customControllerIconPos;
        public bool ignoreInventoryItemsWithController;
        public bool prioritized;
        public Collider2D _collider;
        bool isOn = true;
        bool inquiryMode;

        public bool IsInInquiryMode { get { return inquiryMode; } }

        internal Collider2D GetCollider() { return _collider != null ? _collider : GetComponent<Collider2D>(); }

        public bool IsOn() { return isOn && gameObject.activeInHierarchy; }

        public void TurnOn()
        {
            isOn = true;
            Collider2D c = GetCollider();
            if (c != null) c.enabled = true;
        }

        /// <summary>
        /// Turning on or off here only sets a flag and enables or disables the Collider2D.
        /// Adventure Creator's Hotspot instead moves the object between the settings' hotspot layer
        /// and deactivated layer, and IsOn reads that layer.
        /// </summary>
        public void TurnOff()
        {
            isOn = false;
            Collider2D c = GetCollider();
            if (c != null) c.enabled = false;
            if (KickStarter.playerInteraction != null && KickStarter.playerInteraction.GetActiveHotspot() == this)
            {
                Deselect();
            }
        }

        public void SetCollider(Collider2D collider)
        {
            Collider2D old = GetCollider();
            if (old != null && old != collider) old.enabled = false;
            _collider = collider;
            if (collider != null) collider.enabled = isOn;
        }

        public void SetHighlight(Highlight newHighlight)
        {
            if (highlight != null && highlight != newHighlight) highlight.HighlightOff();
            highlight = newHighlight;
        }

        public void SetInquiryMode(bool inInquiryMode) { inquiryMode = inInquiryMode; }

        public string GetName(int languageNumber)
        {
            string name = string.IsNullOrEmpty(hotspotName) ? gameObject.name : hotspotName;
            return languageNumber > 0 && KickStarter.runtimeLanguages != null ? KickStarter.runtimeLanguages.GetTranslation(name, lineID, languageNumber) : name;
        }

        public void Select()
        {
            if (highlight != null) highlight.HighlightOn();
            if (KickStarter.playerInteraction != null) KickStarter.playerInteraction.SetActiveHotspot(this);
            if (KickStarter.eventManager != null) KickStarter.eventManager.Call_OnHotspotSelect(this);
        }

        public void Deselect()
        {
            if (highlight != null) highlight.HighlightOff();
            if (KickStarter.playerInteraction != null && KickStarter.playerInteraction.GetActiveHotspot() == this) KickStarter.playerInteraction.SetActiveHotspot(null);
            if (KickStarter.eventManager != null) KickStarter.eventManager.Call_OnHotspotDeselect(this);
        }

        public Button GetFirstUseButton()
        {
            return useButtons.FirstOrDefault(b => b != null && !b.isDisabled);
        }

        public Button GetUseButton(int iconID)
        {
            return iconID < 0 ? GetFirstUseButton() : useButtons.FirstOrDefault(b => b != null && !b.isDisabled && b.iconID == iconID);
        }

        public Button GetInvButton(int invID)
        {
            return invButtons.FirstOrDefault(b => b != null && !b.isDisabled && b.invID == invID);
        }

        public bool HasInventoryInteraction(InvItem item)
        {
            return item != null && GetInvButton(item.id) != null;
        }

        // Runs the use button with the icon (the first one for -1).
        public void RunUseInteraction(int useIconID = -1)
        {
            Button b = GetUseButton(useIconID);
            if (b != null) b.Run();
        }

        // Runs the inventory button for the item, else the unhandled one; the item is then let go.
        public void RunInventoryInteraction(int invID)
        {
            Button b = GetInvButton(invID) ?? (unhandledInvButton != null && !unhandledInvButton.isDisabled && !unhandledInvButton.IsEmpty() ? unhandledInvButton : null);
            if (b != null) b.Run();
            if (KickStarter.runtimeInventory != null) KickStarter.runtimeInventory.SetNull();
        }

        public void RunInventoryInteraction(InvItem item)
        {
            if (item != null) RunInventoryInteraction(item.id);
        }
    }

    // Lights up a hotspot: on or off, with where its label goes.
    public partial class Highlight : MonoBehaviour
    {
        public bool ForceTextPosition;
        public RectTransform TextPositionRectTransform;
        public Transform TextPositionTransform;
        bool isOn;

        /// <summary>
        /// Only a flag changes here, and nothing on screen is affected. Adventure Creator's
        /// Highlight also brightens the object's materials and can fade or flash over time.
        /// </summary>
        public void HighlightOn() { isOn = true; }
        public void HighlightOff() { isOn = false; }
    }

    // The player's use of hotspots: the active (selected) one, walking to it first when its button says so, then running the interaction.
    public partial class PlayerInteraction : MonoBehaviour
    {
        Hotspot activeHotspot;
        Hotspot hotspotMovingTo;
        Hotspot lastHovered;
        Button pendingButton;
        int pendingInvID = -1;

        public Hotspot GetActiveHotspot() { return activeHotspot; }
        public void SetActiveHotspot(Hotspot hotspot) { activeHotspot = hotspot; }
        public Hotspot GetHotspotMovingTo() { return hotspotMovingTo; }
        public string InteractionLabel { get; private set; } = "";

        public void StopMovingToHotspot()
        {
            if (hotspotMovingTo != null && KickStarter.player != null)
            {
                KickStarter.player.Halt();
            }
            hotspotMovingTo = null;
            pendingButton = null;
            pendingInvID = -1;
        }

        public void UpdateInteractionLabel()
        {
            InteractionLabel = activeHotspot != null ? activeHotspot.GetName(Options.GetLanguage()) : "";
        }

        public void UseHotspot(Hotspot hotspot, int useIconID = -1)
        {
            if (hotspot == null) return;
            Button b = hotspot.GetUseButton(useIconID);
            if (b == null) return;
            Use(hotspot, b, -1);
        }

        public void UseInventoryOnHotspot(Hotspot hotspot, int invID)
        {
            if (hotspot == null) return;
            Button b = hotspot.GetInvButton(invID) ?? hotspot.unhandledInvButton ?? new Button();
            Use(hotspot, b, invID);
        }

        void Use(Hotspot hotspot, Button button, int invID)
        {
            Player player = KickStarter.player;
            if (player != null && (button.playerAction == PlayerAction.WalkTo || button.playerAction == PlayerAction.WalkToMarker))
            {
                hotspotMovingTo = hotspot;
                pendingButton = button;
                pendingInvID = invID;
                player.MoveToPoint(WalkPoint(hotspot, button), false, true);
                return;
            }
            if (player != null && button.playerAction == PlayerAction.TurnToFace)
            {
                player.SetLookDirection(hotspot.transform.position - player.transform.position, false);
            }
            Run(hotspot, button, invID);
        }

        static Vector3 WalkPoint(Hotspot hotspot, Button button)
        {
            Vector3 p = hotspot.walkToMarker != null ? hotspot.walkToMarker.transform.position : hotspot.transform.position;
            return new Vector3(p.x, p.y, KickStarter.player.transform.position.z);
        }

        static void Run(Hotspot hotspot, Button button, int invID)
        {
            if (invID >= 0)
            {
                hotspot.RunInventoryInteraction(invID);
            }
            else
            {
                button.Run();
            }
        }

        // Walks the player to the hotspot's marker (or the hotspot) and waits until they arrive.
        public static IEnumerator WalkToMarker(Hotspot hotspot, Button button, bool run, bool faceHotspot)
        {
            Player player = KickStarter.player;
            if (player == null || hotspot == null)
            {
                yield break;
            }
            player.MoveToPoint(WalkPoint(hotspot, button), run, true);
            while (player != null && player.charState == CharState.Move)
            {
                yield return null;
            }
            if (faceHotspot && player != null)
            {
                player.SetLookDirection(hotspot.transform.position - player.transform.position, true);
            }
        }

        // The hotspot (on) whose collider holds the world point under the screen position, seen through the main camera.
        public Hotspot GetHotspotAtScreenPosition(Vector2 screenPosition)
        {
            // Every Hotspot in the scene is searched, and only its Collider2D is tested by
            // OverlapPoint. Adventure Creator raycasts against the hotspot layer from the
            // settings, and it also finds hotspots with 3D colliders.
            MainCamera main = KickStarter.mainCamera;
            Camera cam = main != null && main.Camera != null ? main.Camera : Camera.main;
            if (cam == null) return null;
            Vector3 world = cam.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0f));
            return FindObjectsOfType<Hotspot>().FirstOrDefault(h => h.IsOn() && h.GetCollider() != null && h.GetCollider().OverlapPoint(world));
        }

        // With mouse or touch and mouse-over detection, the hotspot under the cursor is selected when it changes (and the last one let go).
        void UpdateHotspotUnderCursor()
        {
            SettingsManager settings = KickStarter.settingsManager;
            if (settings == null || settings.inputMethod == InputMethod.KeyboardOrController || settings.hotspotDetection != HotspotDetection.MouseOver || KickStarter.playerInput == null)
            {
                return;
            }
            Hotspot hovered = GetHotspotAtScreenPosition(KickStarter.playerInput.GetMousePosition());
            if (hovered != lastHovered)
            {
                if (lastHovered != null && activeHotspot == lastHovered) lastHovered.Deselect();
                if (hovered != null) hovered.Select();
                lastHovered = hovered;
            }
        }

        void Update()
        {
            UpdateHotspotUnderCursor();
            if (hotspotMovingTo == null) return;
            Player player = KickStarter.player;
            if (player == null || player.charState != CharState.Move)
            {
                Hotspot h = hotspotMovingTo;
                Button b = pendingButton;
                int inv = pendingInvID;
                hotspotMovingTo = null;
                pendingButton = null;
                pendingInvID = -1;
                if (player != null && b.playerAction == PlayerAction.WalkToMarker)
                {
                    player.SetLookDirection(h.transform.position - player.transform.position, true);
                }
                Run(h, b, inv);
            }
        }
    }

    // Finds the hotspots whose position lies in its Collider2D (a character's detector).
    public partial class DetectHotspots : MonoBehaviour
    {
        public Hotspot[] GetAllDetectedHotspots()
        {
            // A hotspot counts only when its pivot lies inside this Collider2D. Adventure
            // Creator's DetectHotspots tracks hotspots through physics trigger contacts, so any
            // overlap of a hotspot's collider counts.
            Collider2D area = GetComponent<Collider2D>();
            if (area == null) return new Hotspot[0];
            return FindObjectsOfType<Hotspot>().Where(h => h.IsOn() && area.OverlapPoint(h.transform.position)).ToArray();
        }
    }
}
