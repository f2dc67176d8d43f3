/*
 * Drives gamepad aiming. While the player can aim, it puts the aim arrow on the player, turns the
 * Rewired stick into an angle and picks a detected hotspot in that direction. Without stick input
 * it falls back to the hotspot nearest by nav-mesh distance. The choice goes to
 * KickStarter.hotspotHighlights every frame and is used when InteractionA is pressed. A separate
 * static registry highlights hotspots inside menus while their menu is open. Start must find the
 * ControllerAim menu and its AimComponents before Update does anything.
 */
using System.Collections.Generic;
using System.Linq;
using AC;
using Rewired;
using UnityEngine;

public class ControllerAiming : MonoBehaviour
{
    private AimComponents aimComponents;

    public float MinSliceSizeInDegrees;
    public float MaxDistanceInDegrees;
    public float PriorityWeight;
    private GameObject AimParent => aimComponents?.AimParent;

    private static List<MenuHotspotHighlight> lMenuHotspotHighlights = new List<MenuHotspotHighlight>();

    private class MenuHotspotHighlight
    {
        public Hotspot hotspot;
        public Menu owningMenu;
        /// <summary>
        /// This conversion lets a bare Hotspot be passed to the list's Contains and Remove. Because
        /// Equals and GetHashCode look only at the hotspot, those lookups match whatever menu the
        /// stored entry has.
        /// </summary>
        public static implicit operator MenuHotspotHighlight(Hotspot h) => new MenuHotspotHighlight() { hotspot = h, owningMenu = null };

        public override bool Equals(object obj)
        {
            System.Type t = obj.GetType();
            if (t == typeof(Hotspot))
                return (Hotspot)obj == hotspot;
            else if (t == this.GetType())
                return ((MenuHotspotHighlight)obj).hotspot == hotspot;
            return false;
        }

        public override int GetHashCode()
        {
            return hotspot != null ? hotspot.GetHashCode() : 0;
        }
    }

    public static bool UsingController => KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController;

    private static bool IsShowingInventory
    {
        get
        {
            Menu inventoryMenu = PlayerMenus.GetMenuWithName("Inventory");
            return inventoryMenu != null && inventoryMenu.IsEnabled() && !inventoryMenu.IsFadingOut();
        }
    }

    private static bool IsShowingVirtualKeyboard
    {
        get
        {
            return PlayerMenus.IsMenuEnabled("VirtualKeyboard");
        }
    }

    private static bool CanInteract => UsingController && !IsShowingInventory && KickStarter.stateHandler.gameState == GameState.Normal && KickStarter.stateHandler.CanInteract() && !Notebook.WaitingToOpenNotebook && !Notebook.IsNotebookVisible() && !IsShowingVirtualKeyboard;
    /// <summary>
    /// Aiming also needs player movement to be on, unless the global boolean g_bDanger is set, and
    /// no scene may be loading.
    /// </summary>
    private static bool CanInteractAim => (CanInteract && (GlobalVariables.GetBooleanValue("g_bDanger") || !KickStarter.stateHandler.MovementIsOff) && !KickStarter.sceneChanger.IsLoading());

    private Menu controllerAimMenu;

    private void Start()
    {
        controllerAimMenu = PlayerMenus.GetMenuWithName("ControllerAim");
        aimComponents = controllerAimMenu.LoadedRuntimeCanvas.GetComponentInChildren<AimComponents>();
        hasStarted = true;
    }

    private void OnEnable()
    {
        OnInputChanged(KickStarter.settingsManager.inputMethod);
        RewiredInputListener.InputMethodChanged += OnInputChanged;
    }

    private void OnDisable()
    {
        RewiredInputListener.InputMethodChanged -= OnInputChanged;
    }

    public static void RegisterMenuHotspot(Hotspot _hotspot, Canvas _canvas)
    {
        if (!lMenuHotspotHighlights.Contains(_hotspot))
        {
            // A hotspot that is already registered is ignored. The owning menu is found from the
            // canvas and stays null if playerMenus isn't ready yet. Such an entry is never
            // highlighted, because UpdateMenuHighlights skips entries without a menu.
            lMenuHotspotHighlights.Add(new MenuHotspotHighlight() { hotspot = _hotspot, owningMenu = KickStarter.playerMenus != null ? KickStarter.playerMenus.GetMenuWithCanvas(_canvas) : null });
        }
    }

    public static void UnRegisterMenuHotspot(Hotspot _hotspot)
    {
        if (lMenuHotspotHighlights.Contains(_hotspot))
        {
            lMenuHotspotHighlights.Remove(_hotspot);

            // Once the last menu hotspot is removed, the highlighter is handed an empty
            // presentation with NoCamChange set.
            if (lMenuHotspotHighlights.Count == 0)
                KickStarter.hotspotHighlights.Show(new HighlightsPresentation { NoCamChange = true });
        }
    }

    public static void UnregisterAllHotspots()
    {
        lMenuHotspotHighlights.Clear();
    }

    public static bool IsDisplayingMenuHotspots()
    {
        return lMenuHotspotHighlights.Count > 0;
    }

    public static void SnapUpdateMenuHighlights()
    {
        if (CanInteract)
        {
            // Hides everything first, then rebuilds with the forced-snap flag, which marks the
            // presentation Instant.
            KickStarter.hotspotHighlights.HideAll(true);
            UpdateMenuHighlights(true);
        }
    }

    private static void UpdateMenuHighlights(bool _bForceSnap = false)
    {
        if (CanInteract || _bForceSnap)
        {
            HighlightsPresentation presentation = new HighlightsPresentation { ShowIcons = true, Instant = _bForceSnap, SkipFadeDelay = true };
            foreach (MenuHotspotHighlight mh in lMenuHotspotHighlights)
            {
                Hotspot h = mh.hotspot;
                // The Unity bool check also skips hotspots that were destroyed while still
                // registered.
                if (h && h.IsOn())
                {
                    Menu m = mh.owningMenu;
                    if (m != null && m.IsEnabled() && !m.IsFadingOut())
                    {
                        // The entry the event system currently has selected becomes Selected, and
                        // the rest are only added.
                        if (KickStarter.playerMenus.IsEventSystemSelectingObject(h.gameObject))
                        {
                            presentation.SetSelected(h);
                        }
                        else
                        {
                            presentation.Add(h);
                        }
                    }
                }
            }

            // With a single highlighted hotspot, PlayerMovingTo copies Selected. That value is
            // null when the lone hotspot isn't the event system's selection.
            if (presentation.All.Count == 1)
                presentation.PlayerMovingTo = presentation.Selected;

            if (presentation.All.Count > 0)
                KickStarter.hotspotHighlights.Show(presentation);
        }
        else
        {
            // Hides only while menu hotspots are registered, so scenes without any leave the aim
            // highlights alone.
            if (lMenuHotspotHighlights.Count > 0)
                KickStarter.hotspotHighlights.HideAll(false);
        }
    }

    private void Update()
    {
        // AimParent stays null until Start has found AimComponents.
        if (AimParent == null) return;

        UpdateHotspotHighlightVisibility();

        if (CanInteractAim && !KickStarter.playerInput.IsShowingHotspots)
        {
            FocusAimTexts();
        }
        else
        {
            TurnOffAim();
        }

        if (!KickStarter.playerInput.IsShowingHotspots)
        {
            UpdateMenuHighlights();
        }
    }

    private void OnInputChanged(InputMethod newMethod)
    {
        UpdateHotspotHighlightVisibility();

        // The AimParent check also guards TurnOffAim, because OnEnable calls this before Start has
        // assigned controllerAimMenu.
        if (!UsingController && AimParent != null)
        {
            TurnOffAim();
        }
    }

    private bool hasStarted = false;
    private void UpdateHotspotHighlightVisibility()
    {
        if (!hasStarted) return;

        // The isShowingHotspots flag makes this hide run once when interaction stops, instead of
        // every frame.
        if (!CanInteract && !KickStarter.playerInput.IsShowingHotspots && isShowingHotspots)
        {
            KickStarter.hotspotHighlights.HideAll(false);
            isShowingHotspots = false;
        }
    }

    private void FocusAimTexts()
    {
        isShowingHotspots = true;

        AimParent.transform.position = KickStarter.player.transform.position.WithZ(0);

        var presentation = new HighlightsPresentation { ShowIcons = true, PlayerMovingTo = KickStarter.playerInteraction.GetHotspotMovingTo() };
        // While the player walks to a hotspot, that hotspot stays selected. UpdateCakeSliceAim
        // then takes its false branch, which hides the arrow and clears selected, so the stick and
        // InteractionA do nothing until the walk ends.
        if (presentation.PlayerMovingTo != null)
        {
            presentation.SetSelected(presentation.PlayerMovingTo);
            UpdateCakeSliceAim(presentation);
        }
        else
        {
            var detectedHotspots = KickStarter.player.hotspotDetector.GetAllDetectedHotspots();

            // When there is no stick input, UpdateCakeSliceAim has already cleared selected, so
            // the fallback below decides it afresh.
            if (!UpdateCakeSliceAim(presentation))
            {
                NavigationMesh navMesh = KickStarter.player.GetActiveNavMesh();
                var center = AimParent.transform.position.ToVector2();

                //Prefer the closest hotspot in terms of navmesh distance
                var sortedByNav = detectedHotspots.OrderBy(x => (navMesh.GetClosestNavMeshPointToTarget(x, center) - center).sqrMagnitude - (x.prioritized ? PriorityWeight : 0));
                // Each score is the squared distance from the aim centre to the nav-mesh point
                // returned for the hotspot, minus PriorityWeight for prioritized ones. With
                // squared distances 4 and 9 and a weight of 6, a prioritized hotspot at 9 scores 3
                // and wins. An empty detection list leaves selected null.
                Hotspot closestHotspot = sortedByNav.FirstOrDefault();

                if (closestHotspot != null)
                {
                    selected = closestHotspot;
                }

                if (selected != null)
                {
                    presentation.SetSelected(selected);
                }
            }
        }

        KickStarter.hotspotHighlights.Show(presentation);

        if (KickStarter.playerInput.InputGetButtonDown("InteractionA") && selected != null)
        {
            UseHotspot(selected);
        }
    }

    private bool UpdateCakeSliceAim(HighlightsPresentation presentation)
    {
        Vector2 aim = GetAim();
        if (aim.magnitude > 0.0f && presentation.PlayerMovingTo == null)
        {
            aim = aim.normalized;
            // The angle runs clockwise from straight up: up gives 0, right gives 90 and left gives
            // -90.
            float angle = Vector2.SignedAngle(aim, Vector2.up);

            TurnOnAim();
            aimComponents.ArrowRotation.SetRotation(angle);

            float uiScale = UIScaling;
            AimParent.transform.localScale = new Vector3(uiScale, uiScale, 1);

            var center = AimParent.transform.position.ToVector2();
            var detectedHotspots = KickStarter.player.hotspotDetector.GetAllDetectedHotspots()
                .Where(x => x.highlight != null).ToList();

            var hs = new HotspotSelector(MinSliceSizeInDegrees, MaxDistanceInDegrees);
            // Hotspots inside the dead zone can't be picked, but they are still shown, because the
            // full filtered list is added to the presentation below.
            selected = hs.GetSelected(DeadzoneIgnore(detectedHotspots, center), center, angle);

            var playerTransform = KickStarter.player.transform;
            var playerPos = playerTransform.position;
            // The player only turns to face the stick while standing still. An idle animation is
            // first told to exit, and the look direction is set on later frames once that exit has
            // finished.
            if (!KickStarter.player.IsPathfinding() && !KickStarter.player.IsTurning() && KickStarter.player.GetMoveSpeed() <= 0.001f)
            {
                AnimEngine ae = KickStarter.player.GetAnimEngine();
                if (ae.IsIdle())
                {
                    ae.PlayExitIdle();
                }
                else if (!ae.IsExitingIdle())
                {
                    Vector3 dir = AdvGame.GetScreenDirection(playerPos,playerPos + aim.ToVector3());
                    KickStarter.player.SetLookDirection(dir, false);
                }
            }

            presentation.All.AddRange(detectedHotspots);
            if (selected != null)
            {
                presentation.SetSelected(selected);
            }

            aimComponents.Text.text = "";
            return true;
        }
        selected = null;
        TurnOffAim();
        return false;
    }

    private List<Hotspot> DeadzoneIgnore(IEnumerable<Hotspot> allHotspots, Vector2 center) 
    {
        // Keeps only hotspots whose highlight lies at least DeadzoneRadius / 20 from the centre. A
        // radius of 40 excludes everything closer than 2 units.
        return allHotspots.Where(x => Vector2.Distance(x.highlight.transform.position, center) >= aimComponents.DeadzoneRadius / 20).ToList();
    }

    private static float UIScaling
    {
        get
        {
            if (Cameras.GetCamScroll() == null)
            {
                return 1;
            }

            // Ratio of the render camera's orthographic size to the scroll camera's; 5 / 10 gives
            // a scale of 0.5.
            return Cameras.GetCamRender().orthographicSize /
                Cameras.GetCamScroll().orthographicSize;
        }
    }

    private void TurnOnAim()
    {
        controllerAimMenu.TurnOn(true);
    }
    private void TurnOffAim()
    {
        controllerAimMenu.TurnOff(true);
    }
    public static Vector2 GetAim()
    {
        Rewired.Player player = ReInput.players.GetPlayer(0);
        Vector2 aim = new Vector2(player.GetAxis("CursorHorizontal"), player.GetAxis("CursorVertical"));
        // Radial dead zone: a stick deflection of 0.2 or less counts as no aim.
        if (aim.magnitude > 0.2f)
        {
            return aim;
        }
        return Vector2.zero;
    }

    private bool isShowingHotspots = false;
    /// <summary>
    /// Written each frame by UpdateCakeSliceAim and the nav-mesh fallback, and read by
    /// FocusAimTexts when InteractionA is pressed.
    /// </summary>
    private Hotspot selected = null;

    private static void UseHotspot(Hotspot hotspot)
    {
        InvItem selectedItem = KickStarter.runtimeInventory.SelectedItem;
        if (selectedItem == null || hotspot.ignoreInventoryItemsWithController)
        {
            // If this hotspot only looks at hotspots then the placeholder inventory item (pointer under interaction wheel) shouldn't be applied to it
            KickStarter.runtimeInventory.SetNull();
            KickStarter.playerInteraction.UseHotspot(hotspot);
        }
        else
        {
            KickStarter.playerInteraction.UseInventoryOnHotspot(hotspot, selectedItem.id);
        }
    }

}
