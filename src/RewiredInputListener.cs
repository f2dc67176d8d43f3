/*
 * Routes Adventure Creator's input queries through Rewired's first player and switches AC between
 * mouse-and-keyboard and controller settings at runtime. Awake hooks Rewired's initialisation and
 * scene changes, and OnRewiredInitialized installs the button and axis delegates on AC's player
 * input; scene changes reinstall them. Update forces mouse-and-keyboard on any mouse or keyboard
 * press, or when the language is Chinese or the build is a demo. On any change of input method it
 * applies SetInputModeSettings, stops player movement, raises InputMethodChanged and resets
 * hotspot highlighting. The static flag and event are shared by every instance.
 */
using System.Linq;
using AC;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RewiredInputListener : MonoBehaviour
{
	public delegate void InputChanged(InputMethod newMethod);
	public static event InputChanged InputMethodChanged;
	
	private Rewired.Player player;
	
	/// <summary>
	/// While true, the Chinese-language restriction in Update is suspended.
	/// </summary>
	public static bool WaitingForOptionsClose = false;
	
	/// <summary>
	/// Keeps SaveLoaded from being added to the event manager again on every later scene change.
	/// </summary>
	private bool hasSubscribedToEventManager = false;

	/// <summary>
	/// Clears subscribers left on the static event from an earlier play session, since static state
	/// can outlive a session when the domain isn't reloaded.
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
	private static void RegisterSelf()
	{
		InputMethodChanged = null;
	}

	void Awake()
	{
		ReInput.InitializedEvent += OnRewiredInitialized;
		SceneManager.activeSceneChanged += OnSceneChanged;
	}
	
	void Start()
	{
		SetInputModeSettings();
	}

	private void OnSceneChanged(Scene fromScene, Scene toScene)
	{
		if(KickStarter.eventManager && !hasSubscribedToEventManager)
		{
			KickStarter.eventManager.OnFinishLoading += SaveLoaded;
			hasSubscribedToEventManager = true;
		}
		
		// The delegates are assigned on AC's player input, so both Rewired and that component must
		// exist.
		if (!ReInput.isReady || !KickStarter.playerInput) return;
		
		OnRewiredInitialized(); // Temporary measure to ensure controller bindings are set. See https://forum.adventurecreator.org/t/controller-issue-after-loading/14537/5
	}

	private void SaveLoaded()
	{
		if (!ReInput.isReady || !KickStarter.playerInput) return;
		
		SetInputModeSettings();
	}

	private void OnRewiredInitialized()
	{
		// Only Rewired player 0 is read. The wrapper methods below rely on this field being set
		// here before AC calls them.
		player = ReInput.players.GetPlayer(0);
		KickStarter.playerInput.InputGetButtonDownDelegate = GetButtonDown;
		KickStarter.playerInput.InputGetButtonUpDelegate = GetButtonUp;
		KickStarter.playerInput.InputGetButtonDelegate = GetButton;
		KickStarter.playerInput.InputGetAxisDelegate = GetAxis;
		KickStarter.playerInput.InputGetAnyKeyDelegate = GetAnyKey;
	}

	void Update()
	{
		if (KickStarter.settingsManager == null || KickStarter.playerInput == null) return;

		// Captured before any forcing below, so a change made in this frame is caught by the
		// comparison further down.
		var oldInputMethod = KickStarter.settingsManager.inputMethod;
		
		if (player != null)
		{
			// Since && binds tighter than ||, F12 only masks keyboard presses; any mouse button
			// always counts.
			var keyboardMouseUsed = ReInput.controllers.GetAnyButton(ControllerType.Mouse) || 
			                        ReInput.controllers.GetAnyButton(ControllerType.Keyboard) && !Input.GetKey(KeyCode.F12);

			if (keyboardMouseUsed)
			{
				KickStarter.settingsManager.inputMethod = InputMethod.MouseAndKeyboard;
			}

			bool chinese = Options.GetLanguageName() == "Chinese" && !WaitingForOptionsClose;
			
			// If Chinese and not waiting for Audio Test to close, we will forcibly disable controller support. This means no keyboard or gamepad will be accepted as input.
			// We only need to wait for an Audio Test usage as it's theoretically possible one could close the game while the settings are open.
			// Otherwise, if we set it to KBM + Controller then we get the IdleControllerMouseSupport kicking in, which we don't want.
			if (oldInputMethod == InputMethod.KeyboardOrController && chinese)
			{
				// Force to KBM + M input method
				KickStarter.settingsManager.inputMethod = InputMethod.MouseAndKeyboard;
				// Clears the selected menu element so no UI element keeps gamepad focus after the
				// switch.
				KickStarter.playerMenus.SelectUIElement(null);
			}
			
			bool demo = Utility.IsDemo();
			if (demo)
			{
				KickStarter.settingsManager.inputMethod = InputMethod.MouseAndKeyboard;
			}
            
            // Runs every frame, so joystick maps come back on as soon as neither restriction
            // applies.
            player.controllers.maps.SetAllMapsEnabled(!chinese && !demo, ControllerType.Joystick);
		}

		// Runs only on frames where the checks above changed the input method, so the settings and
		// the event are not reapplied every frame.
		if (KickStarter.settingsManager.inputMethod != oldInputMethod)
		{
			switch(KickStarter.settingsManager.inputMethod)
			{
				case InputMethod.MouseAndKeyboard:
					Debug.Log("Mouse or keyboard input detected. Enabling KB + M controls.");
					break;
				
				case InputMethod.TouchScreen:
					Debug.Log("Touch input detected. Enabling touch controls.");
					break;
				
				case InputMethod.KeyboardOrController:
                    Debug.Log("Controller input detected. Enabling gamepad controls.");
                    break;
			}
			
			SetInputModeSettings();
			
			// Halts any walk started under the previous movement method, but only during normal
			// gameplay.
			if (KickStarter.stateHandler.gameState == GameState.Normal)
			{
				KickStarter.playerMovement.StopPlayerMovement();
			}
			
			if (InputMethodChanged != null)
				InputMethodChanged( KickStarter.settingsManager.inputMethod );
			
			KickStarter.hotspotHighlights.HideAll();

			// PLATFORMER: Fix hotspots not highlighting properly after gameplay switch
			Menu hotspot = PlayerMenus.GetMenuWithName("Hotspot_MUSTBELAST");
			if (hotspot && KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController)
			{
				hotspot.TurnOff();
			}
		}
	}

	private bool UsingSwitchIgnoredButtons()
	{
		return false;
	}

	public static void SetInputModeSettings()
	{
		// Controller mode uses direct movement, proximity hotspot detection and keyboard menu
		// control. Otherwise point-and-click, mouse-over detection and drag-and-drop inventory
		// apply.
		bool contButton = KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController;
		
		KickStarter.settingsManager.movementMethod = contButton ? MovementMethod.Direct : MovementMethod.PointAndClick;
		KickStarter.settingsManager.hotspotDetection = contButton ? HotspotDetection.PlayerVicinity : HotspotDetection.MouseOver;
		KickStarter.settingsManager.inventoryDisableUnhandled = !contButton;
		KickStarter.settingsManager.inventoryDisableDefined = !contButton;
		KickStarter.settingsManager.inventoryDragDrop = !contButton;
		
		// The null check lets this static method run before AC's player input exists.
		if (KickStarter.playerInput != null)
		{
			KickStarter.playerInput.canKeyboardControlMenusDuringGameplay = contButton;
		}
	}
	
	private bool SticksInUse()
	{
		var lastJoyUsed = ReInput.controllers.GetLastActiveController<Joystick>();
		if (lastJoyUsed == null)
			return false;

		return lastJoyUsed.Axes.Select((x, i) => lastJoyUsed.GetAxisTimeActive(i)).Max() > 0.5; // Basically max dpad push time not max axis value, that way if you move joystick one second before KB you're gonna swap method
	}

	private float GetAxis(string axisName)
	{
		return player.GetAxis(axisName);
	}

	private bool GetButtonUp(string buttonName)
	{
		return player.GetButtonUp(buttonName);
	}

	private bool GetAnyKey()
	{
		return player.GetAnyButton();
	}

	private bool GetButton(string buttonName)
	{
		return player.GetButton(buttonName);
	}

	private bool GetButtonDown(string buttonName)
	{
		return player.GetButtonDown(buttonName);
	}
}
