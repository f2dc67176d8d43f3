// Stand-in for Adventure Creator's KickStarter: the engine object that holds the runtime managers, and static access to every manager (AC stand-in; see README).
// The host makes the engine object with KickStarter.CreateGameEngine() (or adds a KickStarter component to a GameObject): every runtime manager is then on it.
using UnityEngine;

namespace AC
{
    public partial class KickStarter : MonoBehaviour
    {
        static GameObject engine;
        static SettingsManager _settingsManager;
        static SpeechManager _speechManager;
        static MenuManager _menuManager;
        static InventoryManager _inventoryManager;
        static VariablesManager _variablesManager;
        static CursorManager _cursorManager;

        static KickStarter()
        {
            Engine.Resetting += Clear;
        }

        static void Clear()
        {
            engine = null;
            _settingsManager = null;
            _speechManager = null;
            _menuManager = null;
            _inventoryManager = null;
            _variablesManager = null;
            _cursorManager = null;
            GlobalVariables.Clear();
        }

        /** Makes the "PersistentEngine" object with every runtime manager (once). The managers' data (variables, menus...) may be filled before or after. */
        public static GameObject CreateGameEngine()
        {
            if (engine != null)
            {
                return engine;
            }
            // The engine object is a new empty GameObject given a KickStarter, whose Awake adds
            // the runtime managers, whereas Adventure Creator makes its PersistentEngine from a
            // prefab kept in its Resources.
            GameObject go = new GameObject("PersistentEngine");
            DontDestroyOnLoad(go);
            go.AddComponent<KickStarter>();
            return go;
        }

        static readonly System.Type[] runtimeTypes =
        {
            typeof(EventManager), typeof(StateHandler), typeof(RuntimeVariables), typeof(RuntimeLanguages), typeof(Options),
            typeof(PlayerInput), typeof(PlayerMenus), typeof(ActionListManager), typeof(ActionListAssetManager), typeof(SaveSystem),
            typeof(SceneChanger), typeof(ConstantIDManager), typeof(RuntimeObjectives), typeof(PlayerMovement),
            typeof(RuntimeInventory), typeof(Dialog), typeof(PlayerCursor), typeof(PlayerInteraction),
        };

        void Awake()
        {
            if (engine == null)
            {
                engine = gameObject;
            }
            foreach (System.Type t in runtimeTypes)
            {
                if (GetComponent(t) == null)
                {
                    gameObject.AddComponent(t);
                }
            }
        }

        void OnDestroy()
        {
            if (engine == gameObject)
            {
                engine = null;
            }
        }

        static T OnEngine<T>() where T : Component
        {
            if (engine == null)
            {
                KickStarter k = FindObjectOfType<KickStarter>(true);
                if (k == null)
                {
                    return FindObjectOfType<T>();
                }
                engine = k.gameObject;
            }
            T c = engine.GetComponent<T>();
            return c != null ? c : FindObjectOfType<T>();
        }

        static T Asset<T>(ref T field) where T : ScriptableObject
        {
            if (field == null)
            {
                // An unset manager is filled with a blank new asset of its type, so these getters
                // give a default-valued manager rather than null, whereas Adventure Creator takes
                // its managers from its References asset.
                field = ScriptableObject.CreateInstance<T>();
            }
            return field;
        }

        // Manager assets: made blank on first use; the host may set its own.
        public static SettingsManager settingsManager { get { return Asset(ref _settingsManager); } set { _settingsManager = value; } }
        public static SpeechManager speechManager { get { return Asset(ref _speechManager); } set { _speechManager = value; } }
        public static MenuManager menuManager { get { return Asset(ref _menuManager); } set { _menuManager = value; } }
        public static InventoryManager inventoryManager { get { return Asset(ref _inventoryManager); } set { _inventoryManager = value; } }
        public static VariablesManager variablesManager { get { return Asset(ref _variablesManager); } set { _variablesManager = value; } }
        public static CursorManager cursorManager { get { return Asset(ref _cursorManager); } set { _cursorManager = value; } }

        // Runtime managers on the engine object.
        public static EventManager eventManager { get { return OnEngine<EventManager>(); } }
        public static StateHandler stateHandler { get { return OnEngine<StateHandler>(); } }
        public static RuntimeVariables runtimeVariables { get { return OnEngine<RuntimeVariables>(); } }
        public static RuntimeLanguages runtimeLanguages { get { return OnEngine<RuntimeLanguages>(); } }
        public static PlayerInput playerInput { get { return OnEngine<PlayerInput>(); } }
        public static PlayerMenus playerMenus { get { return OnEngine<PlayerMenus>(); } }
        public static ActionListManager actionListManager { get { return OnEngine<ActionListManager>(); } }
        public static ActionListAssetManager actionListAssetManager { get { return OnEngine<ActionListAssetManager>(); } }
        public static SaveSystem saveSystem { get { return OnEngine<SaveSystem>(); } }
        public static SceneChanger sceneChanger { get { return OnEngine<SceneChanger>(); } }
        public static ConstantIDManager constantIDs { get { return OnEngine<ConstantIDManager>(); } }
        public static RuntimeObjectives runtimeObjectives { get { return OnEngine<RuntimeObjectives>(); } }
        public static PlayerMovement playerMovement { get { return OnEngine<PlayerMovement>(); } }
        public static RuntimeInventory runtimeInventory { get { return OnEngine<RuntimeInventory>(); } }
        public static Dialog dialog { get { return OnEngine<Dialog>(); } }
        public static PlayerCursor playerCursor { get { return OnEngine<PlayerCursor>(); } }
        public static PlayerInteraction playerInteraction { get { return OnEngine<PlayerInteraction>(); } }

        // Scene objects: found in the scene each time (the scene may change).
        public static SceneSettings sceneSettings { get { return FindObjectOfType<SceneSettings>(); } }
        public static LocalVariables localVariables { get { return FindObjectOfType<LocalVariables>(); } }
        public static Player player { get { return FindObjectOfType<Player>(); } }
        public static MainCamera mainCamera { get { return FindObjectOfType<MainCamera>(); } }
    }

    /** AC's game settings asset (the fields the game reads or sets). */
    public partial class SettingsManager : ScriptableObject
    {
        public InputMethod inputMethod = InputMethod.MouseAndKeyboard;
        public MovementMethod movementMethod = MovementMethod.PointAndClick;
        public HotspotDetection hotspotDetection = HotspotDetection.MouseOver;
        public bool inventoryDragDrop;
        public bool inventoryDisableUnhandled;
        public bool inventoryDisableDefined;
        public PlayerSwitching playerSwitching = PlayerSwitching.DoNotAllow;
        public System.Collections.Generic.List<PlayerPrefab> players = new System.Collections.Generic.List<PlayerPrefab>();
        public bool takeSaveScreenshots;
        public SaveTimeDisplay saveTimeDisplay = SaveTimeDisplay.DateOnly;
        public string customSaveFormat = "MMMM dd, yyyy";
        public string saveFileName = "Save";
        public int maxSaves = 5;
        public float defaultMasterVolume = 1f;
        public float defaultMusicVolume = 0.6f;
        public float defaultSfxVolume = 0.9f;
        public float defaultSpeechVolume = 1f;
        public string SavePrefix { get { return saveFileName; } }
    }

    /** A player the settings know of. */
    [System.Serializable]
    public partial class PlayerPrefab
    {
        public Player playerOb;
    }

    /** AC's actions asset (unused by the game beyond its presence). */

    /** The objectives the player has been given, with their current states (looked up by title). */
    public partial class RuntimeObjectives : MonoBehaviour
    {
        public System.Collections.Generic.List<ObjectiveInstance> objectives = new System.Collections.Generic.List<ObjectiveInstance>();

        public ObjectiveInstance GetObjective(string title) { return objectives.Find(o => o.Objective != null && o.Objective.Title == title); }
    }

    [System.Serializable]
    public partial class Objective
    {
        public string Title = "";
    }

    [System.Serializable]
    public partial class ObjectiveState
    {
        public string Label = "";
    }

    public partial class ObjectiveInstance
    {
        public Objective Objective;
        public ObjectiveState CurrentState;
    }

    /** Player movement through input: with direct movement (a controller) the player walks along the Horizontal/Vertical axes in normal play, and starting and stopping raise OnPlayerStart/StopControllerMove. */
    public partial class PlayerMovement : MonoBehaviour
    {
        bool controllerMoving;

        public void StopPlayerMovement() { if (KickStarter.player != null) KickStarter.player.Halt(); }

        void Update()
        {
            Player player = KickStarter.player;
            Vector3 input = new Vector3(KickStarter.playerInput.InputGetAxis("Horizontal"), KickStarter.playerInput.InputGetAxis("Vertical"), 0f);
            bool moving = player != null && input != Vector3.zero && KickStarter.settingsManager.movementMethod == MovementMethod.Direct
                && KickStarter.stateHandler.gameState == GameState.Normal && !KickStarter.stateHandler.MovementIsOff;
            if (moving)
            {
                player.SetLookDirection(input, false);
                player.transform.position += input.normalized * player.GetTargetSpeed() * Time.deltaTime;
            }
            if (moving != controllerMoving && player != null)
            {
                controllerMoving = moving;
                if (moving) KickStarter.eventManager.Call_OnPlayerStartControllerMove(player);
                else KickStarter.eventManager.Call_OnPlayerStopControllerMove(player);
            }
        }
    }
}
