// Stand-in for Adventure Creator's StateHandler, Options, RuntimeLanguages, SceneChanger, SceneSettings, PlayerInput, ACDebug and AssetLoader (AC stand-in; see README).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AC
{
    /** The game state (Normal, Cutscene, DialogOptions, Paused); each change raises OnExitGameState then OnEnterGameState. */
    public partial class StateHandler : MonoBehaviour
    {
        GameState state = GameState.Normal;
        GameState lastNonPausedState = GameState.Normal;
        bool movementIsOff, cursorIsOff, inScriptedCutscene;

        public GameState gameState
        {
            get { return state; }
            set
            {
                if (value == state) return;
                GameState old = state;
                if (old != GameState.Paused) lastNonPausedState = old;
                state = value;
                EventManager em = KickStarter.eventManager;
                if (em != null)
                {
                    em.Call_OnExitGameState(old);
                    em.Call_OnEnterGameState(value);
                }
            }
        }

        public GameState GetLastNonPausedState() { return lastNonPausedState; }
        public void RestoreLastNonPausedState() { gameState = lastNonPausedState; }

        public bool IsInCutscene() { return state == GameState.Cutscene; }

        /** Puts the game into the Cutscene state until EndCutscene. */
        public void StartCutscene() { inScriptedCutscene = true; gameState = GameState.Cutscene; }
        public void EndCutscene() { inScriptedCutscene = false; SetCorrectState(); }

        /** The state the running lists and menus call for. */
        internal void SetCorrectState()
        {
            if (state == GameState.Paused && KickStarter.playerMenus != null && KickStarter.playerMenus.ArePauseMenusOn()) return;
            if (inScriptedCutscene || (KickStarter.actionListManager != null && KickStarter.actionListManager.IsGameplayBlocked())) gameState = GameState.Cutscene;
            else if (KickStarter.playerInput != null && KickStarter.playerInput.activeConversation != null) gameState = GameState.DialogOptions;
            else gameState = GameState.Normal;
        }

        /** Game-added: the hotspots of the scene (active ones). */
        public List<Hotspot> SceneHotspots { get { return new List<Hotspot>(FindObjectsOfType<Hotspot>()); } }
        public bool MovementIsOff { get { return movementIsOff; } }
        public bool CursorIsOff { get { return cursorIsOff; } }

        public void SetMovementSystem(bool state) { movementIsOff = !state; }
        public void SetCursorSystem(bool state) { cursorIsOff = !state; }
        public bool GetMovementSystem() { return !movementIsOff; }
        public bool GetCursorSystem() { return !cursorIsOff; }
        // Nothing in the game turns the player or interaction systems off.
        public bool GetPlayerSystem() { return true; }
        public bool CanInteract() { return state == GameState.Normal; }
    }

    /** The player's options (language, volumes) and the static language calls. */
    public partial class Options : MonoBehaviour
    {
        static OptionsData data;
        public static OptionsData optionsData { get { if (data == null) data = NewData(); return data; } set { data = value; } }
        static int activeProfileID;

        static Options() { Engine.Resetting += () => { data = null; activeProfileID = 0; }; }

        static OptionsData NewData()
        {
            SettingsManager s = KickStarter.settingsManager;
            return new OptionsData { musicVolume = s.defaultMusicVolume, sfxVolume = s.defaultSfxVolume, speechVolume = s.defaultSpeechVolume, masterVolume = s.defaultMasterVolume };
        }

        public static int GetLanguage() { return optionsData.language; }

        public static string GetLanguageName() { return GetLanguageName(GetLanguage()); }

        public static string GetLanguageName(int language)
        {
            List<string> names = KickStarter.runtimeLanguages != null ? KickStarter.runtimeLanguages.Languages : null;
            return names != null && language >= 0 && language < names.Count ? names[language] : "";
        }

        /** Sets the language and raises OnChangeLanguage. */
        public static void SetLanguage(int language)
        {
            optionsData.language = language;
            if (KickStarter.eventManager != null) KickStarter.eventManager.Call_OnChangeLanguage(language);
        }

        public static int GetActiveProfileID() { return activeProfileID; }

        public static float GetMusicVolume() { return optionsData.musicVolume; }
        public static float GetSFXVolume() { return optionsData.sfxVolume; }
        public static float GetSpeechVolume() { return optionsData.speechVolume; }
        public static float GetMasterVolume() { return optionsData.masterVolume; }
        public static void SetMusicVolume(float v) { optionsData.musicVolume = v; }
        public static void SetSFXVolume(float v) { optionsData.sfxVolume = v; if (KickStarter.eventManager != null) KickStarter.eventManager.Call_OnSFXVolumeChanged(); }
        public static void SetSpeechVolume(float v) { optionsData.speechVolume = v; }
        public static void SetMasterVolume(float v) { optionsData.masterVolume = v; }
    }

    [System.Serializable]
    public partial class OptionsData
    {
        public int language;
        public bool showSubtitles = true;
        public float sfxVolume = 0.9f;
        public float musicVolume = 0.6f;
        public float speechVolume = 1f;
        public float masterVolume = 1f;
        public int lastSaveID = -1;
    }

    /** Translations: each line ID's text per language (language 0 is the original). */
    public partial class RuntimeLanguages : MonoBehaviour
    {
        /** The language names (the SpeechManager's list; 0 is the original). */
        public List<string> Languages { get { return KickStarter.speechManager.languages; } }
        readonly Dictionary<int, string[]> lines = new Dictionary<int, string[]>();
        readonly Dictionary<string, int> idsByText = new Dictionary<string, int>();
        readonly Dictionary<string, AudioClip> speechClips = new Dictionary<string, AudioClip>();

        /** Sets a line's original text and its translations (index 0 = language 1). */
        public void SetTranslation(int lineID, string original, params string[] translations)
        {
            lines[lineID] = translations ?? new string[0];
            if (original != null) idsByText[original] = lineID;
        }

        public string[] GetTranslations(int lineID) { return lines.TryGetValue(lineID, out string[] t) ? t : null; }

        public string GetTranslation(string originalText) { return GetTranslation(originalText, -1, Options.GetLanguage()); }
        public string GetTranslation(string originalText, int lineID) { return GetTranslation(originalText, lineID, Options.GetLanguage()); }

        public string GetTranslation(string originalText, int lineID, int language)
        {
            if (language <= 0) return originalText;
            if (lineID < 0 && originalText != null && idsByText.TryGetValue(originalText, out int found)) lineID = found;
            if (lineID >= 0 && lines.TryGetValue(lineID, out string[] t) && language - 1 < t.Length && !string.IsNullOrEmpty(t[language - 1])) return t[language - 1];
            return originalText;
        }

        public void SetSpeechAudioClip(int lineID, string speakerName, AudioClip clip) { speechClips[lineID + "/" + speakerName] = clip; }

        public AudioClip GetSpeechAudioClip(int lineID, string speakerName)
        {
            return speechClips.TryGetValue(lineID + "/" + speakerName, out AudioClip c) ? c : null;
        }
    }

    /** Scene changes: AC's scene switch (an action in the scenes' data) raises OnBeforeChangeScene and loads through SceneManager; each loaded scene starts AC's scene. */
    public partial class SceneChanger : MonoBehaviour
    {
        string loading;

        public bool IsLoading() { return loading != null; }

        public void ChangeScene(string sceneName)
        {
            KickStarter.eventManager.Call_OnBeforeChangeScene();
            loading = sceneName;
            SceneManager.LoadScene(sceneName);
        }

        void OnEnable() { SceneManager.sceneLoaded += OnLoaded; }
        void OnDisable() { SceneManager.sceneLoaded -= OnLoaded; }

        void OnLoaded(Scene scene, LoadSceneMode mode)
        {
            loading = null;
            if (KickStarter.eventManager != null) KickStarter.eventManager.Call_OnStartScene();
        }
    }

    /** The scene's AC settings (one per scene). */
    public partial class SceneSettings : MonoBehaviour
    {
        public NavigationMesh navMesh;
        public Sound defaultSound;
        public Cutscene cutsceneOnStart;
        /** Game-added: the scene is a menu scene (no gameplay). */
        public bool isMenuScene;
        public bool SceneStarted { get; private set; }

        void Start() { SceneStarted = true; if (cutsceneOnStart != null) cutsceneOnStart.Interact(); }

        public bool IsMenuScene() { return isMenuScene; }

        /** Plays a clip on the scene's default sound. */
        public void PlayDefaultSound(AudioClip audioClip, bool doLoop)
        {
            if (defaultSound == null || audioClip == null) return;
            AudioSource source = defaultSound.GetComponent<AudioSource>();
            if (source == null) return;
            source.clip = audioClip;
            source.loop = doLoop;
            source.Play();
        }
    }

    /** Input by button and axis name: the delegates answer (the game installs Rewired's); without them nothing is pressed. The mouse comes from the engine's Input. */
    public partial class PlayerInput : MonoBehaviour
    {
        public delegate bool InputButtonDelegate(string buttonName);
        public delegate float InputAxisDelegate(string axisName);
        public delegate bool InputAnyKeyDelegate();

        public InputButtonDelegate InputGetButtonDelegate;
        public InputButtonDelegate InputGetButtonDownDelegate;
        public InputButtonDelegate InputGetButtonUpDelegate;
        public InputAxisDelegate InputGetAxisDelegate;
        public InputAnyKeyDelegate InputGetAnyKeyDelegate;

        public Conversation activeConversation;
        public bool canKeyboardControlMenusDuringGameplay;
        /** Game-added: ignore menu input for one tick. */
        public bool bIgnoreMenuOneTick;
        /** Game-added: the hotspot highlights are being shown. */
        public bool IsShowingHotspots { get; set; }
        /** Game-added: blocks the hotspot highlights. */
        public bool ShouldBlockHighlights;
        DragState dragState = DragState.None;

        public bool InputGetButton(string name) { return InputGetButtonDelegate != null ? InputGetButtonDelegate(name) : false; }

        public bool InputGetButtonDown(string name, bool showError = false) { return InputGetButtonDownDelegate != null ? InputGetButtonDownDelegate(name) : false; }

        public float InputGetAxis(string name) { return InputGetAxisDelegate != null ? InputGetAxisDelegate(name) : 0f; }

        public bool InputAnyKey() { return InputGetAnyKeyDelegate != null ? InputGetAnyKeyDelegate() : Input.anyKey; }

        public Vector2 GetMousePosition() { return Input.mousePosition; }

        public Vector2 GetInvertedMouse() { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); }

        public MouseState GetMouseState()
        {
            if (Input.GetMouseButtonDown(0)) return MouseState.SingleClick;
            if (Input.GetMouseButtonDown(1)) return MouseState.RightClick;
            if (Input.GetMouseButton(0)) return MouseState.HeldDown;
            if (Input.GetMouseButtonUp(0)) return MouseState.LetGo;
            return MouseState.Normal;
        }

        /** Dragging an inventory item while one is held (the game treats a held item as dragged, see DragFile). */
        public DragState GetDragState() { return IsInvItemActive() ? DragState.Inventory : dragState; }

        public bool IsInvItemActive() { return KickStarter.runtimeInventory != null && KickStarter.runtimeInventory.SelectedItem != null; }
    }

    /** AC's logging, to the engine's console. */
    public static partial class ACDebug
    {
        public static void Log(object message, Object context = null) { Debug.Log(message, context); }
        public static void LogWarning(object message, Object context = null) { Debug.LogWarning(message, context); }
        public static void LogError(object message, Object context = null) { Debug.LogError(message, context); }
    }

    /** Loads assets from Resources by name. */
    public static partial class AssetLoader
    {
        /** Game-added: a sprite by its asset name (null when absent). */
        public static Sprite RetrieveSprites(string name) { return string.IsNullOrEmpty(name) ? null : Resources.Load(name, typeof(Sprite)) as Sprite; }
        /** Game-added: a texture by its asset name (null when absent). */
        public static Texture2D RetrieveTextures(string name) { return string.IsNullOrEmpty(name) ? null : Resources.Load(name, typeof(Texture2D)) as Texture2D; }
    }
}
