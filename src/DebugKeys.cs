/*
 * Developer hotkeys are polled each Update. Left Control combinations toggle the console, the
 * movement curve, hidden UI and language, or reload textures. Function keys unlock notebook
 * entries, items, locations and achievements, and a DebugMode input toggles the Debug menu. A
 * static flag keeps the UI hidden across scenes.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class DebugKeys : MonoBehaviour
{
    public GameObject Console;
    public DebugFileReload FileReload;

    /// <summary>
    /// Because this is static, the Debug menu's on state carries over to DebugKeys instances in
    /// later scenes.
    /// </summary>
    private static bool IsOn;
    private AC.Menu debugMenu;
    private bool showConsole;
    private AC.GVar invDisabled;
    private AC.GVar invInvisible;

    private static bool isHidingUI;

    void Start()
    {
        debugMenu = AC.PlayerMenus.GetMenuWithName("Debug");
        invDisabled = AC.GlobalVariables.GetVariable("IsInvDisabled");
        invInvisible = AC.GlobalVariables.GetVariable("IsInvInvisible");
    }

    /// <summary>
    /// Runs at subsystem registration, before scenes load, so the static hide flag starts false
    /// every play session even when static fields are kept.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    private static void Init()
    {
        isHidingUI = false;
    }

    private void Update()
    {
        // This runs before the debug-build check, so outside debug builds showConsole stays false
        // and the console stays hidden.
        Console.SetActive(showConsole);
        if (!Debug.isDebugBuild)
            return;

        if (Input.GetKey(KeyCode.LeftControl))
        {
            if (Input.GetKeyDown(KeyCode.C))
                showConsole = !showConsole;

            if (Input.GetKeyDown(KeyCode.M))
                ToggleMovementCurve();

            if (Input.GetKeyDown(KeyCode.R) && FileReload.ShouldPerformReloading)
                FileReload.ReloadFromDisk();

            if (Input.GetKeyDown(KeyCode.U))
                ToggleHideableUI();

            if (Input.GetKeyDown(KeyCode.T))
                SwitchTranslationLanguage();
        }

        if (AC.KickStarter.playerInput.InputGetButtonDown("DebugMode"))
            IsOn = !IsOn;

        if (IsOn && !debugMenu.IsOn())
            debugMenu.TurnOn();
        else if (!IsOn && debugMenu.IsOn())
            debugMenu.TurnOff();

        // Reapplied every frame while hiding, so inventory variables changed elsewhere are forced
        // back to disabled and invisible.
        if (isHidingUI)
            SetInventoryState(true);

        if (Input.GetKeyDown(KeyCode.F5))
        {
            var notebook = Notebook.GetInstance();
            if (notebook)
            {
                notebook.DebugUnlockAllClues();
                notebook.DebugUnlockAllPhoneNumbers();
                notebook.DebugUnlockAllTasks();
            }
        }

        // F6 adds one of every item in the inventory manager, but only once the Inventory menu's
        // runtime canvas is loaded.
        if (Input.GetKeyDown(KeyCode.F6) && AC.KickStarter.runtimeInventory && AC.KickStarter.inventoryManager)
        {
            var invMenu = AC.PlayerMenus.GetMenuWithName("Inventory");
            if (invMenu && invMenu.LoadedRuntimeCanvas)
            {
                foreach (var invItem in AC.KickStarter.inventoryManager.items)
                {
                    AC.KickStarter.runtimeInventory.Add(invItem.id, 1, false);
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.F7))
        {
            LocationHandler.DebugUnlockAll();
        }

        // F10 unlocks all achievements, and F11 resets them only when F10 was not pressed in the
        // same frame.
        if (Input.GetKeyDown(KeyCode.F10))
        {
            PersistentDataHandler.UnlockAllAchievements();
        }
        else if (Input.GetKeyDown(KeyCode.F11))
        {
            PersistentDataHandler.ResetAllAchievements();
        }
    }

    private void ToggleHideableUI()
    {
        isHidingUI = !isHidingUI;

        var locMenu = AC.PlayerMenus.GetMenuWithName("Locations");
        // Unhiding turns the Locations menu back on only in the TravelScreen scene.
        if (isHidingUI)
            locMenu.TurnOff(true);
        else if (AC.UnityVersionHandler.GetCurrentSceneName() == "TravelScreen")
            locMenu.TurnOn(true);

        SetInventoryState(isHidingUI);
        AC.KickStarter.stateHandler.SetCursorSystem(!isHidingUI);
    }

    private void SetInventoryState(bool disabled)
    {
        invDisabled.BooleanValue = disabled;
        invDisabled.Upload();
        invInvisible.BooleanValue = disabled;
        invInvisible.Upload();

        if (disabled)
            (AC.PlayerMenus.GetElementWithName("InGame", "InvButton") as AC.MenuButton).Hide();
    }

    /// <summary>
    /// Flips UseCurve on the Player of the scene object found by that name, and does nothing if the
    /// object is absent.
    /// </summary>
    static void ToggleMovementCurve()
    {
        var kathy = GameObject.Find("Kathy");
        if (kathy != null)
        {
            var kathyPlayer = kathy.GetComponent<AC.Player>();
            kathyPlayer.UseCurve = !kathyPlayer.UseCurve;
            Debug.Log("Kathy movement curve: " + (kathyPlayer.UseCurve ? "True" : "False"));
        }
    }

    private void SwitchTranslationLanguage()
    {
        // Alternates between languages 1 and 2, and any other index goes to 1, so 0 becomes 1.
        var toSwitch = AC.Options.GetLanguage() == 1 ? 2 : 1;
        AC.Options.SetLanguage(toSwitch);
    }
}
