// Jobs of ../shared/jobs/part3.md, from its end backward.
using System;
using System.Collections.Generic;
using System.Linq;
using AC;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Xunit;

/// <summary>
/// Runs game components one scenario at a time on top of EngineTest. Most tests start a fresh
/// engine with KickStarter.CreateGameEngine, wire GameObjects and components by hand, advance time
/// with Engine.Frame or Engine.Frames, and assert on the resulting UI, variables and game state.
/// Input is faked in two ways: by swapping playerInput delegates that read a local set of button
/// names or an axis value, or through Engine.SetMouse, SetKey and SetAction. Components are often
/// added to an inactive GameObject, filled in, then activated, so their enable logic already sees
/// every field set. MakeCall yields an action list and a Count whose Runs the asserts read. Some
/// tests touch static state, such as ExitArrowControllerInput.OtherMenuAbove,
/// RewiredInputListener.WaitingForOptionsClose, Notebook flags, LocationHandler locations and
/// Footsteps.OnFinishLoading, and reset part of it themselves.
/// </summary>
public class Part3BackTests : EngineTest
{
	/// <summary>
	/// Checks that a MenuCloseControllerInput under a menu's canvas closes that menu on UICancel.
	/// It also checks that ExitArrowControllerInput.OtherMenuAbove is raised while the menu is on
	/// and cleared when it closes.
	/// </summary>
	[Fact]
	public void J_MenuCloseController ()
	{
		KickStarter.CreateGameEngine ();
		// Holds the buttons reported as pressed. The delegate below reads this set, so adding a
		// name makes that button count as pressed on the next Engine.Frame.
		var down = new HashSet<string> ();
		KickStarter.playerInput.InputGetButtonDownDelegate = name => down.Contains (name);
		var menu = MakeMenu ("Options");
		// The closer sits under the menu's canvas, which is the only link between it and the menu
		// in this test.
		var closer = new GameObject ("Closer", typeof (RectTransform));
		closer.transform.SetParent (menu.canvas.transform);
		closer.AddComponent<MenuCloseControllerInput> ();
		menu.TurnOn (false);
		// The flag is already set straight after TurnOn, before any frame has run.
		Assert.True (ExitArrowControllerInput.OtherMenuAbove);

		// With nothing pressed, one frame passes and the menu stays open.
		Engine.Frame ();
		Assert.True (menu.IsOn ());
		down.Add ("UICancel");
		Engine.Frame ();
		Assert.False (menu.IsOn ());
		Assert.False (ExitArrowControllerInput.OtherMenuAbove);
	}

	/// <summary>
	/// With InsteadOfMenuClose set, cancel runs that list instead of closing the menu, and only
	/// while the game state is Normal.
	/// </summary>
	[Fact]
	public void J_MenuCloseController_RunsTheListInsteadOnlyInNormalState ()
	{
		KickStarter.CreateGameEngine ();
		// UICancel is in the set from the start, so every frame sees it pressed.
		var down = new HashSet<string> { "UICancel" };
		KickStarter.playerInput.InputGetButtonDownDelegate = name => down.Contains (name);
		var menu = MakeMenu ("Map");
		var closer = new GameObject ("Closer", typeof (RectTransform));
		closer.transform.SetParent (menu.canvas.transform);
		closer.AddComponent<MenuCloseControllerInput> ().InsteadOfMenuClose = MakeCall ("Back", out Count step);
		menu.TurnOn (false);
		// In Paused state the first frame must not run the list, even though cancel is down.
		KickStarter.stateHandler.gameState = GameState.Paused;

		Engine.Frame ();
		Assert.Equal (0, step.Runs);
		KickStarter.stateHandler.gameState = GameState.Normal;
		Engine.Frame ();
		Assert.Equal (1, step.Runs);
		// The menu is still open because the list ran in place of the close.
		Assert.True (menu.IsOn ());
	}

	/// <summary>
	/// Checks that MainMenuButton hides the InGame menu's button on the default platform and shows
	/// it on Android after the component is re-enabled. It then checks that on Android a press
	/// inside that button opens the Pause menu and a press outside it does not.
	/// </summary>
	[Fact]
	public void J_MainMenuButton ()
	{
		KickStarter.CreateGameEngine ();
		var menuButton = MakeElement<MenuButton> ("MenuButton");
		var inGame = MakeMenu ("InGame", menuButton);
		var pause = MakeMenu ("Pause");
		inGame.TurnOn (false);
		// The button's rect is 100 by 50 centred on (200, 100) with the default centre pivot, so
		// it spans x 150 to 250 and y 75 to 125.
		var rect = menuButton.uiButton.GetComponent<RectTransform> ();
		rect.sizeDelta = new Vector2 (100f, 50f);
		rect.position = new Vector3 (200f, 100f, 0f);

		var main = new GameObject ("MainMenuButton").AddComponent<MainMenuButton> ();
		// On the default platform the button is expected to be hidden right after the component is
		// added.
		Assert.False (menuButton.IsVisible);

		// Switching to Android and toggling the object off and on runs its enable path again, and
		// the visibility set by hand must survive that.
		Application.platform = RuntimePlatform.Android;
		menuButton.IsVisible = true;
		main.gameObject.SetActive (false);
		main.gameObject.SetActive (true);
		Assert.True (menuButton.IsVisible);

		// x 400 lies outside the span 150 to 250, so this press leaves Pause off.
		Engine.SetMouse (new Vector3 (400f, 100f, 0f));
		Engine.SetMouseButton (0, true);
		Engine.Frame ();
		Assert.False (pause.IsOn ());
		// Releasing for a frame lets the next press start from a released button.
		Engine.SetMouseButton (0, false);
		Engine.Frame ();
		// (220, 110) is inside the rect, so this press opens Pause.
		Engine.SetMouse (new Vector3 (220f, 110f, 0f));
		Engine.SetMouseButton (0, true);
		Engine.Frame ();
		Assert.True (pause.IsOn ());
	}

	// The memory viewer of the dorm computer: rows of hex and text, its variables, and the capture animation.
	static (MemoryUtility utility, DormComputerMemory memory, Variables vars, Text[] rows, Animator capture, Count stopped) MakeMemoryViewer (string filter, MemoryFilterMode mode)
	{
		// Every call starts a new engine, so each test that uses this helper gets a fresh viewer.
		KickStarter.CreateGameEngine ();
		var computer = new GameObject ("Computer");
		// The computer's own variables: elapsed boot time, a power flag set to on, and the
		// password text that the viewer later shows in row 3.
		var dorm = computer.AddComponent<Variables> ();
		dorm.vars.Add (new GVar (0) { label = "BootTimeElapsed", type = VariableType.Float });
		dorm.vars.Add (new GVar (1) { label = "IsComputerOn", type = VariableType.Boolean, val = 1 });
		dorm.vars.Add (new GVar (2) { label = "MemoryPassword", type = VariableType.String, textVal = "5A5A" });
		var memory = computer.AddComponent<DormComputerMemory> ();
		memory.ComputerVariables = dorm;
		var viewer = new GameObject ("MemoryUtility");
		var vars = viewer.AddComponent<Variables> ();
		// The viewer's variables are looked up by label: filter text and mode, capture running,
		// stop when the filter matches, and password hidden.
		vars.vars.Add (new GVar (0) { label = "FilterString", type = VariableType.String, textVal = filter });
		vars.vars.Add (new GVar (1) { label = "FilterMode", type = VariableType.Integer, val = (int) mode });
		vars.vars.Add (new GVar (2) { label = "IsCapturing", type = VariableType.Boolean, val = 1 });
		vars.vars.Add (new GVar (3) { label = "StopOnMatch", type = VariableType.Boolean, val = 1 });
		vars.vars.Add (new GVar (4) { label = "IsPasswordVisible", type = VariableType.Boolean });
		// Row prefab with three Text children in the order Address, Hex, Text. Child 1 is the hex
		// column collected below and child 2 is the text column.
		var row = new GameObject ("Row");
		foreach (string part in new[] { "Address", "Hex", "Text" })
		{
			var text = new GameObject (part).AddComponent<Text> ();
			text.font = new Font ("Mono");
			text.transform.SetParent (row.transform);
		}
		var utility = viewer.AddComponent<MemoryUtility> ();
		utility.DormComputerMemory = memory;
		utility.DormComputerVariables = dorm;
		utility.MemoryUtilityVariables = vars;
		utility.RowPrefab = row;
		utility.RowsParent = new GameObject ("Rows").transform;
		utility.CaptureAnimation = new GameObject ("Capture").AddComponent<Animator> ();
		// Runs of the CaptureState list, which the tests read as the sign that capture stopped on
		// a match.
		utility.UpdateCaptureState = MakeCall ("CaptureState", out Count stopped);
		// One frame lets the utility build its rows from the prefab before they are collected.
		Engine.Frame ();
		// Gathers the hex Text of each built row, in child order.
		var rows = utility.RowsParent.GetChildren ().Select (r => r.GetChild (1).GetComponent<Text> ()).ToArray ();
		return (utility, memory, vars, rows, utility.CaptureAnimation, stopped);
	}

	/// <summary>
	/// Uses the hex filter "48 49", which is "HI" in ASCII. Writing "HI" at row 0, column 1 makes
	/// the two bytes match. They are wrapped in red colour tags, the capture list runs once,
	/// IsCapturing turns off and the animator's HasCaptured is set. The password stays hidden until
	/// capture is toggled.
	/// </summary>
	[Fact]
	public void J_MemoryUtility ()
	{
		var (utility, memory, vars, rows, capture, stopped) = MakeMemoryViewer ("48 49", MemoryFilterMode.Hex);
		// One Text per simulated memory row. Untouched memory reads as 00 bytes.
		Assert.Equal (SimulatedMemory.Rows, rows.Length);
		Assert.StartsWith ("00\t00\t", rows[0].text);
		Assert.Equal (0, stopped.Runs);

		// The first two arguments are row and column, as the asserts show: row 0, starting at
		// column 1.
		memory.SetLockedMemoryString (0, 1, "HI", 100f);
		Engine.Frame ();
		Assert.StartsWith ("00\t<color=#FF0000FF>48</color>\t<color=#FF0000FF>49</color>\t00\t", rows[0].text);
		Assert.Equal (1, stopped.Runs);
		Assert.False (vars.GetVariable ("IsCapturing").BooleanValue);
		Assert.True (capture.GetBool ("HasCaptured"));
		Assert.False (vars.GetVariable ("IsPasswordVisible").BooleanValue);

		// Capture has stopped, so this write to row 3 does not show yet; the row still begins with
		// 00.
		memory.SetLockedMemoryString (3, 0, "ZZ", 100f);
		Engine.Frame ();
		Assert.Equal ("00\t", rows[3].text.Substring (0, 3));
		// Toggling capture and running a frame turns IsPasswordVisible on, and row 3 then reads 5A
		// 5A.
		utility.ToggleCapture ();
		Engine.Frame ();
		Assert.True (vars.GetVariable ("IsPasswordVisible").BooleanValue);
		Assert.StartsWith ("5A\t5A\t", rows[3].text);
	}

	/// <summary>
	/// Uses the ASCII filter "AB" over the text "AAB". The first A begins a match that fails on the
	/// second A. The matcher must retry from that second A, so the pair at columns 1 and 2 is found
	/// and highlighted rather than missed.
	/// </summary>
	[Fact]
	public void J_MemoryUtility_TextFilterFindsARepeatedStart ()
	{
		var (utility, memory, vars, rows, capture, stopped) = MakeMemoryViewer ("AB", MemoryFilterMode.ASCII);
		memory.SetLockedMemoryString (1, 0, "AAB", 100f);
		Engine.Frame ();

		// The match stops capture once, as in the hex case.
		Assert.Equal (1, stopped.Runs);
		// Child 2 of each row is the text column. Here the 00 byte after B shows as a dot.
		var text = utility.RowsParent.GetChild (1).GetChild (2).GetComponent<Text> ();
		Assert.StartsWith ("A<color=#FF0000FF>A</color><color=#FF0000FF>B</color>.", text.text);
		// The hex column shows the same three bytes with no colour tags in this filter mode.
		Assert.StartsWith ("41\t41\t42\t", rows[1].text);
	}

	/// <summary>
	/// ManualPageFlipping shows the TranslationTexts codes two per page. It hides Previous on the
	/// first page and Next on the last, shows the Morse page after the code pages, and keeps
	/// ManualPageIndex between 0 and 2.
	/// </summary>
	[Fact]
	public void J_ManualPages ()
	{
		KickStarter.CreateGameEngine ();
		var previous = MakeElement<MenuButton> ("ManualPrevious");
		var next = MakeElement<MenuButton> ("ManualNext");
		MakeMenu ("PagerPuzzle", previous, next).TurnOn (false);
		var manual = new GameObject ("Manual");
		var vars = manual.AddComponent<Variables> ();
		vars.vars.Add (new GVar (0) { label = "ManualPageIndex", type = VariableType.Integer });
		var codes = manual.AddComponent<TranslationTexts> ();
		// Four codes make two text pages; the Morse page follows as page 2.
		foreach (string code in new[] { "A 1", "B 22", "C 3", "D 44" })
		{
			codes.Translated.Add (new TranslatedText { Text = code });
		}
		// The box is 25 units high for 10-point lines at spacing 1. The asserts expect two codes
		// per page, joined by a newline.
		var text = new GameObject ("Codes").AddComponent<Text> ();
		text.font = new Font ("Mono");
		text.fontSize = 10;
		text.lineSpacing = 1f;
		text.rectTransform.sizeDelta = new Vector2 (300f, 25f);
		var flipping = manual.AddComponent<ManualPageFlipping> ();
		flipping.ManualVariables = vars;
		flipping.CodeTexts = codes;
		flipping.CodeTextElement = text;
		flipping.MorseCodePage = new GameObject ("Morse");
		// One frame shows page 0.
		Engine.Frame ();

		Assert.Equal ("A 1\nB 22", text.text);
		Assert.False (previous.IsVisible);
		Assert.True (next.IsVisible);
		Assert.False (flipping.MorseCodePage.activeSelf);

		// Moving from page 0 to page 1 shows codes C and D and reveals Previous.
		flipping.NavigateRight ();
		Assert.Equal ("C 3\nD 44", text.text);
		Assert.True (previous.IsVisible);
		Assert.False (flipping.MorseCodePage.activeSelf);
		// Page 2 lies past the four codes, so the Morse page shows instead and Next hides.
		flipping.NavigateRight ();
		Assert.True (flipping.MorseCodePage.activeSelf);
		Assert.False (next.IsVisible);
		// A further step right is ignored, and the index stays at 2.
		flipping.NavigateRight ();
		Assert.Equal (2, vars.GetVariable ("ManualPageIndex").IntegerValue);

		// Re-enabling the object keeps the page index, and the Morse page stays shown.
		manual.SetActive (false);
		manual.SetActive (true);
		Assert.True (flipping.MorseCodePage.activeSelf);
		// Going back to page 1 hides the Morse page and shows the codes again.
		flipping.NavigateLeft ();
		Assert.Equal ("C 3\nD 44", text.text);
		Assert.False (flipping.MorseCodePage.activeSelf);
	}

	/// <summary>
	/// MirrorReflection copies the character's animation onto the reflection's Animator with
	/// remapped state names and matching normalized time, flips the sprite, and sets alpha and
	/// scale from the character's distance to the mirror. YShift is zeroed, so the reflection keeps
	/// a fixed vertical offset from the character.
	/// </summary>
	[Fact]
	public void J_MirrorReflection ()
	{
		var kathy = new GameObject ("Kathy");
		var character = kathy.AddComponent<NPC> ();
		// Eight-direction sprites are enabled so that diagonal states such as WalkNE are mapped.
		character.spriteDirectionData.isEightDirection = true;
		kathy.transform.position = new Vector3 (0f, 0.5f, 0f);
		var sprite = new GameObject ("Sprite");
		sprite.transform.SetParent (kathy.transform);
		var body = sprite.AddComponent<Animator> ();
		// The asserts take WalkNE as the state playing at first; WalkS is played later.
		body.runtimeAnimatorController = Engine.AnimatorController ("Kathy", Engine.Clip ("WalkNE", 1f, true), Engine.Clip ("WalkS", 1f, true));
		var reflection = new GameObject ("Reflection");
		reflection.transform.localPosition = new Vector3 (0f, -1f, 0f);
		var mirrored = reflection.AddComponent<Animator> ();
		// Reflection clips have other names and twice the length. The asserts expect the same
		// normalized time as the body, so the sync is in fractions of a clip, not seconds.
		mirrored.runtimeAnimatorController = Engine.AnimatorController ("Reflection", Engine.Clip ("Idle_D", 2f, true), Engine.Clip ("Walk_DL", 2f, true), Engine.Clip ("Walk_U", 2f, true));
		var image = reflection.AddComponent<SpriteRenderer> ();
		// The reflection's colour starts at alpha 0.8, while the asserts below expect 0.6 or 0.4.
		image.color = new Color (1f, 1f, 1f, 0.8f);
		var mirror = new GameObject ("Mirror").AddComponent<MirrorReflection> ();
		mirror.Character = character;
		mirror.CharacterRenderer = sprite.AddComponent<SpriteRenderer> ();
		mirror.reflectionSprite = reflection.transform;
		mirror.YShift = new ReflectionEffect { StartValue = 0f, EndValue = 0f };
		// Ten frames let both animators advance, so their times can be compared.
		Engine.Frames (10);

		var state = mirrored.GetCurrentAnimatorStateInfo (0);
		Assert.True (state.IsName ("Walk_DL"));
		// WalkNE maps to Walk_DL with flipX on, at 0.75 x scale.
		Assert.Equal (body.GetCurrentAnimatorStateInfo (0).normalizedTime, state.normalizedTime, 4);
		Assert.True (image.flipX);
		Assert.Equal (0.6f, image.color.a, 4);
		Assert.Equal (0.75f, reflection.transform.localScale.x, 4);
		// The reflection keeps the 1-unit downward offset it was given: character y 0.5 minus 1
		// gives -0.5.
		Assert.Equal (new Vector3 (0f, -0.5f, 0f), reflection.transform.position);

		body.Play ("WalkS");
		// Moving the character from y 0.5 to 2 lowers alpha from 0.6 to 0.4, moves the reflection
		// to 2 minus 1 = 1, and WalkS maps to Walk_U.
		kathy.transform.position = new Vector3 (0f, 2f, 0f);
		Engine.Frame ();
		Assert.True (mirrored.GetCurrentAnimatorStateInfo (0).IsName ("Walk_U"));
		Assert.Equal (0.4f, image.color.a, 4);
		Assert.Equal (new Vector3 (0f, 1f, 0f), reflection.transform.position);
		// Half way to a farther end distance gives half the effect.
		mirror.AlphaEffect.EndDistance = 4f;
		Engine.Frame ();
		Assert.Equal (0.6f, image.color.a, 4);
	}

	[Fact]
	public void J_LipSync ()
	{
		KickStarter.CreateGameEngine ();
		var data = ScriptableObject.CreateInstance<LipSyncData> ();
		data.Clips = new List<ClipData> { new ClipData { LineID = 12, TimeStamps = { 0f, 0.1f, 0.3f }, Shapes = { 'A', 'B', 'C' } } };
		new GameObject ("LipSync").AddComponent<LipSyncEngine> ().LipSyncData = data;
		var shapes = ScriptableObject.CreateInstance<MouthShapes> ();
		for (int i = 0; i < 9; i++)
		{
			shapes.Sprites[i] = Sprite.Create (new Texture2D (8, 8), new Rect (0f, 0f, 8f, 8f), new Vector2 (0.5f, 0.5f));
		}
		var kathy = new GameObject ("Kathy").AddComponent<NPC> ();
		var andrea = new GameObject ("Andrea").AddComponent<NPC> ();
		var mouth = new GameObject ("Mouth");
		// The mouth object stays inactive while Character, MouthShapes and the ignore list are
		// set, so the component first enables with all of them in place.
		mouth.SetActive (false);
		var playback = mouth.AddComponent<LipSyncPlayback> ();
		playback.Character = kathy;
		playback.MouthShapes = shapes;
		playback.HideWhenNotSpeaking = true;
		playback.LineIDsToIgnore.Add (14);
		mouth.SetActive (true);
		// The test never adds a SpriteRenderer itself; the one read here is found on the mouth
		// object after LipSyncPlayback is enabled.
		var renderer = mouth.GetComponent<SpriteRenderer> ();

		KickStarter.dialog.StartDialog (kathy, "Hello there, Andrea.", 12);
		// Straight after StartDialog, shape A for time 0 shows.
		Assert.Same (shapes.Sprites[0], renderer.sprite);
		// Two 0.1 s frames reach 0.2 s, which is past the 0.1 stamp and before 0.3, so shape B
		// shows.
		Engine.Frames (2, 0.1f);
		Assert.Same (shapes.Sprites[1], renderer.sprite);
		KickStarter.dialog.StartDialog (andrea, "Hi.", 12);
		Engine.Frame (0.15f);
		Assert.Same (shapes.Sprites[2], renderer.sprite);

		KickStarter.dialog.KillDialog (true, true);
		// Killing the dialog sets sprite 8 at once, with no frame in between.
		Assert.Same (shapes.Sprites[8], renderer.sprite);
		// Three more 0.1 s frames later the sprite is cleared, since HideWhenNotSpeaking is on.
		Engine.Frames (3, 0.1f);
		Assert.Null (renderer.sprite);

		KickStarter.dialog.StartDialog (kathy, "I said nothing.", 14);
		Engine.Frame ();
		Assert.Null (renderer.sprite);
		KickStarter.dialog.StartDialog (kathy, "Who knows.", 13);
		renderer.sprite = shapes.Sprites[3];
		Engine.Frame ();
		Assert.Null (renderer.sprite);
	}

	/// <summary>
	/// LanguageSelection changes the Options language among the eight speechManager languages,
	/// writes the chosen name to LanguageText, and runs SetLanguageText after each change. Enabling
	/// it also sets RewiredInputListener.WaitingForOptionsClose.
	/// </summary>
	[Fact]
	public void J_LanguageSelection ()
	{
		KickStarter.CreateGameEngine ();
		KickStarter.speechManager.languages = new List<string> { "English", "French", "German", "Spanish", "Italian", "Russian", "Japanese", "Chinese" };
		// The test starts from the last language, index 7.
		Options.optionsData.language = 7;
		var left = MakeElement<MenuButton> ("LanguageLeft");
		var right = MakeElement<MenuButton> ("LanguageRight");
		MakeMenu ("Options", left, right).TurnOn (false);
		var go = new GameObject ("Language", typeof (RectTransform));
		// Variables and the call are attached while the object is inactive, so the first enable
		// already has them.
		go.SetActive (false);
		var vars = go.AddComponent<Variables> ();
		vars.vars.Add (new GVar (0) { label = "LanguageText", type = VariableType.String });
		var selection = go.AddComponent<LanguageSelection> ();
		selection.SetLanguageText = MakeCall ("SetLanguageText", out Count shown);
		go.SetActive (true);
		Engine.Frame ();
		Assert.Equal (7, Options.GetLanguage ());
		Assert.Equal ("Chinese", vars.GetVariable ("LanguageText").TextValue);
		// The first enable counts as one change: the text is shown and the list runs once.
		Assert.Equal (1, shown.Runs);
		// The static flag outlives the test, so it is cleared by hand before the next steps.
		Assert.True (RewiredInputListener.WaitingForOptionsClose);
		RewiredInputListener.WaitingForOptionsClose = false;

		// Each change below, whether a move or a button click, adds one run of SetLanguageText:
		// move 2, right click 3, two left clicks 5, reset 6.
		selection.OnMove (new AxisEventData (EventSystem.current) { moveDir = MoveDirection.Right });
		Assert.Equal (6, Options.GetLanguage ());
		Assert.Equal ("Japanese", vars.GetVariable ("LanguageText").TextValue);
		Assert.Equal (2, shown.Runs);
		right.uiButton.onClick.Invoke ();
		Assert.Equal ("English", vars.GetVariable ("LanguageText").TextValue);
		left.uiButton.onClick.Invoke ();
		left.uiButton.onClick.Invoke ();
		Assert.Equal (7, Options.GetLanguage ());
		RewiredInputListener.WaitingForOptionsClose = false;

		// ResetToDefault returns to language 0 and counts as the sixth run.
		selection.ResetToDefault ();
		Assert.Equal (0, Options.GetLanguage ());
		Assert.Equal (6, shown.Runs);
	}

	// A scene list with a GameObject parameter (0), run through a CallAL.
	static CallAL MakeObjectCall (string name, out Count step, out ActionParameter parameter)
	{
		// Slot 0 of the scene list's parameters is set to a new GameObject-typed parameter with ID
		// 0. The caller keeps the same object and can read the GameObject passed in after a run.
		var call = MakeCall (name, out step);
		parameter = new ActionParameter (0) { parameterType = ParameterType.GameObject };
		call.SceneALToRun.parameters[0] = parameter;
		return call;
	}

	/// <summary>
	/// LocationButtonLayout shows the already-shown locations at once and keeps the game in
	/// Cutscene while it fades newly unlocked ones in one after another. It then appends them to
	/// ShownLocations and returns to Normal. Clicks run the available or unavailable list, with the
	/// clicked button passed as the parameter.
	/// </summary>
	[Fact]
	public void J_TravelScreen ()
	{
		// Location unlock state is static, so it is reset before and after the test.
		LocationHandler.ResetLocations ();
		KickStarter.CreateGameEngine ();
		SceneManager.LoadScene ("TravelScreen");
		Engine.Frame ();
		KickStarter.variablesManager.vars.Add (new GVar (1) { label = "Weather", type = VariableType.Integer, val = (int) Weather.Rainy });
		new GameObject ("GameEngine").AddComponent<LocationHandler> ().translationIDs = ScriptableObject.CreateInstance<TranslationIDs> ();
		var locals = new GameObject ("LocalVariables").AddComponent<LocalVariables> ();
		// Locations already shown, as a comma-separated list of indices that the layout appends
		// to.
		locals.localVars.Add (new GVar (0) { label = "ShownLocations", type = VariableType.String, textVal = "0,3" });
		// Location 3 is both shown and unlocked. Locations 5 and 9 are unlocked but not yet shown.
		foreach (int unlocked in new[] { 3, 5, 9 })
		{
			LocationHandler.lLocations[unlocked].bUnlocked = true;
		}

		var canvas = new GameObject ("LocationsCanvas", typeof (RectTransform)).AddComponent<Canvas> ();
		var menu = ScriptableObject.CreateInstance<Menu> ();
		menu.title = "Locations";
		menu.canvas = canvas;
		var buttons = new List<LocationButton> ();
		// Five buttons, each with a CanvasGroup for alpha, an Image and a child Container. Each
		// also has a MenuButton element of the same name in the Locations menu, so labels can be
		// read from menu.elements.
		for (int i = 0; i < 5; i++)
		{
			var go = new GameObject ("Location" + i, typeof (RectTransform));
			go.transform.SetParent (canvas.transform);
			var button = go.AddComponent<LocationButton> ();
			button.CanvasGroup = go.AddComponent<CanvasGroup> ();
			button.LocationImage = go.AddComponent<Image> ();
			button.Container = new GameObject ("Container", typeof (RectTransform)).GetComponent<RectTransform> ();
			button.Container.SetParent (go.transform);
			buttons.Add (button);
			menu.elements.Add (MakeElement<MenuButton> (go.name));
		}
		KickStarter.menuManager.menus.Add (menu);
		var layout = canvas.gameObject.AddComponent<LocationButtonLayout> ();
		layout.fadeInDur = 0.5f;
		// Only the available list's parameter is kept, to check which button was passed.
		layout.AvailableLocationAL = MakeObjectCall ("Available", out Count available, out ActionParameter clicked);
		layout.UnavailableLocationAL = MakeObjectCall ("Unavailable", out Count unavailable, out _);
		menu.TurnOn (false);
		Engine.Frame ();

		// While new locations wait to fade in, the game is held in Cutscene. Only buttons 0 and 1
		// are visible so far.
		Assert.Equal (GameState.Cutscene, KickStarter.stateHandler.gameState);
		Assert.Equal (new[] { 1f, 1f, 0f, 0f, 0f }, buttons.Select (b => b.CanvasGroup.alpha));
		Assert.Equal ("Downtown", ((MenuButton) menu.elements[1]).label);
		// After 90 frames button 2 is still transparent, and 15 frames later it is part way in, so
		// the new fades do not all start at once.
		Engine.Frames (90);
		Assert.Equal (0f, buttons[2].CanvasGroup.alpha);
		Engine.Frames (15);
		Assert.InRange (buttons[2].CanvasGroup.alpha, 0.1f, 0.9f);
		Engine.Frames (60);
		// In the end buttons 0 to 2 are fully shown, button 3 sits at half alpha and button 4
		// stays hidden. ShownLocations grew from "0,3" to "0,3,5,9" and control is back to Normal.
		Assert.Equal (new[] { 1f, 1f, 1f, 0.5f, 0f }, buttons.Select (b => b.CanvasGroup.alpha));
		Assert.Equal ("Club of Hearts", ((MenuButton) menu.elements[3]).label);
		Assert.Equal ("0,3,5,9", locals.localVars[0].TextValue);
		Assert.Equal (GameState.Normal, KickStarter.stateHandler.gameState);

		buttons[2].onClick.Invoke ();
		Assert.Equal (1, available.Runs);
		// The available list receives the clicked button's own GameObject.
		Assert.Same (buttons[2].gameObject, clicked.gameObject);
		// Button 3, the half-alpha one, runs the unavailable list instead.
		buttons[3].onClick.Invoke ();
		Assert.Equal (1, unavailable.Runs);
		LocationHandler.ResetLocations ();
	}

	/// <summary>
	/// NoteDrag lets a notebook entry be dragged with the left button. It shows the DragNote with
	/// the entry's text, plays the tear sound, blocks the background's raycasts, makes the notebook
	/// menu ignore clicks, locks the hotspot menu and slides the page away. End drag undoes all of
	/// this, and so does a switch to DialogOptions.
	/// </summary>
	[Fact]
	public void J_NoteDrag ()
	{
		KickStarter.CreateGameEngine ();
		Engine.SetScreen (800, 600);
		var hotspotMenu = MakeMenu ("Hotspot_MUSTBELAST");
		var notebookMenu = MakeMenu ("Notebook");
		new GameObject ("GameEngine").AddComponent<Notebook> ();
		new GameObject ("Highlights").AddComponent<HotspotHighlightsSwitcher> ();
		var dragNote = new GameObject ("DragNote", typeof (RectTransform));
		var fader = dragNote.AddComponent<CanvasFader> ();
		fader.FadeTime = 0.2f;
		// CursorPoint marks where the pointer sits inside the dragged note: 10 right of and 5
		// below its origin.
		var cursorPoint = new GameObject ("CursorPoint", typeof (RectTransform)).GetComponent<RectTransform> ();
		cursorPoint.SetParent (dragNote.transform);
		cursorPoint.anchoredPosition = new Vector2 (10f, -5f);
		var page = new GameObject ("NotebookPage", typeof (RectTransform)).GetComponent<RectTransform> ();
		var away = new GameObject ("Away", typeof (RectTransform)).GetComponent<RectTransform> ();
		// The slider moves the page to this point, 300 down, during a drag, and back to zero
		// afterwards.
		away.anchoredPosition = new Vector2 (0f, -300f);
		var go = new GameObject ("NoteDrag");
		go.SetActive (false);
		var slider = go.AddComponent<AnimatedRectTransformMove> ();
		slider.TargetTransform = page;
		slider.EndPosition = away;
		slider.MoveTime = 0.2f;
		var drag = go.AddComponent<NoteDrag> ();
		drag.DragNote = dragNote.GetComponent<RectTransform> ();
		drag.NotebookSlider = slider;
		drag.TearSound = go.AddComponent<AudioSource> ();
		// A one-second clip of 44100 samples at 44100 Hz, long enough for isPlaying to be true
		// when checked.
		drag.TearSound.clip = AudioClip.Create ("Tear", 44100, 1, 44100, false);
		drag.HotspotText = new GameObject ("HotspotText").AddComponent<Text> ();
		drag.NoteText = new GameObject ("NoteText").AddComponent<Text> ();
		drag.Separator = new GameObject ("Separator").AddComponent<Image> ();
		var background = new GameObject ("Background").AddComponent<Image> ();
		drag.ToDisableOnDrag.Add (background);
		// The drag component is enabled only after all its references are set.
		go.SetActive (true);
		var noteObject = new GameObject ("btnNote1", typeof (RectTransform));
		var note = noteObject.AddComponent<NotebookButton> ();
		var label = new GameObject ("Label").AddComponent<Text> ();
		label.transform.SetParent (noteObject.transform);
		label.text = "Debra Sinclair";
		note.targetGraphic = label;
		note.noteID = (int) eClue.DebraSinclair;
		note.NoteDrag = drag;
		var trash = new GameObject ("TrashCan").AddComponent<Hotspot> ();
		trash.hotspotName = "Trash can";
		Engine.Frame ();

		// A right-button drag is ignored.
		note.OnBeginDrag (new PointerEventData (EventSystem.current) { button = PointerEventData.InputButton.Right });
		Assert.False (Notebook.IsDraggingNote);
		note.OnBeginDrag (new PointerEventData (EventSystem.current) { button = PointerEventData.InputButton.Left });
		Assert.True (Notebook.IsDraggingNote);
		Assert.Equal ("Debra Sinclair", drag.NoteText.text);
		Assert.True (drag.TearSound.isPlaying);
		Assert.False (background.raycastTarget);
		Assert.True (notebookMenu.ignoreMouseClicks);
		Assert.True (hotspotMenu.isLocked);
		// After 15 frames the note has faded fully in and the page has reached (0, -300).
		Engine.Frames (15);
		Assert.Equal (1f, dragNote.GetComponent<CanvasGroup> ().alpha);
		Assert.Equal (new Vector2 (0f, -300f), page.anchoredPosition);

		Engine.SetMouse (new Vector3 (200f, 150f, 0f));
		KickStarter.playerInteraction.SetActiveHotspot (trash);
		note.OnDrag (new PointerEventData (EventSystem.current));
		// The note is placed so its cursor point lies under the mouse: (200, 150) minus the (10,
		// -5) offset gives (190, 155).
		Assert.Equal (new Vector2 (190f, 155f), drag.DragNote.anchoredPosition);
		// With a hotspot under the cursor, its name and the separator show. With none, the hotspot
		// text hides.
		Assert.Equal ("Trash can", drag.HotspotText.text);
		Assert.True (drag.Separator.gameObject.activeSelf);
		KickStarter.playerInteraction.SetActiveHotspot (null);
		note.OnDrag (new PointerEventData (EventSystem.current));
		Assert.False (drag.HotspotText.gameObject.activeSelf);

		// End drag restores raycasts, notebook clicks and the hotspot menu at once; the fade-out
		// and the slide back take the next 15 frames.
		note.OnEndDrag (new PointerEventData (EventSystem.current));
		Assert.False (Notebook.IsDraggingNote);
		Assert.True (background.raycastTarget);
		Assert.False (notebookMenu.ignoreMouseClicks);
		Assert.False (hotspotMenu.isLocked);
		Engine.Frames (15);
		Assert.Equal (0f, dragNote.GetComponent<CanvasGroup> ().alpha);
		Assert.Equal (Vector2.zero, page.anchoredPosition);

		// A new drag followed by a switch to DialogOptions ends the drag without any OnEndDrag
		// call. The note is hidden and the hotspot menu unlocked at once, and the page slides back
		// over the next frames.
		note.OnBeginDrag (new PointerEventData (EventSystem.current) { button = PointerEventData.InputButton.Left });
		Engine.Frames (15);
		KickStarter.stateHandler.gameState = GameState.DialogOptions;
		Assert.False (Notebook.IsDraggingNote);
		Assert.Equal (0f, dragNote.GetComponent<CanvasGroup> ().alpha);
		Assert.False (hotspotMenu.isLocked);
		Engine.Frames (15);
		Assert.Equal (Vector2.zero, page.anchoredPosition);
	}

	/// <summary>
	/// Under keyboard or controller input, selecting an inventory slot or a location button moves a
	/// shared Highlight, and its label shows the item or hotspot name. Under mouse input the label
	/// is still set but the highlight stays hidden.
	/// </summary>
	[Fact]
	public void J_ControllerTextHighlight ()
	{
		KickStarter.CreateGameEngine ();
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		Engine.SetScreen (480, 270);
		var render = new GameObject ("CamRender").AddComponent<Camera> ();
		render.orthographicSize = 135f;
		render.targetTexture = new RenderTexture (480, 270, 0);
		new GameObject ("CamMain", typeof (Camera), typeof (UnityEngine.U2D.PixelPerfectCamera), typeof (CustomCamera2D));
		var events = new GameObject ("EventSystem").AddComponent<EventSystem> ();
		foreach (string item in new[] { "Notebook", "Matches", "Key", "Photo" })
		{
			// Items get IDs 0 to 3 in list order: Notebook, Matches, Key, Photo.
			KickStarter.runtimeInventory.localItems.Add (new InvItem (KickStarter.runtimeInventory.localItems.Count, item));
		}
		var box = MakeElement<MenuInventoryBox> ("InventoryBox");
		// With two slots, slot 2 shows the second item until the box is shifted.
		box.maxSlots = 2;
		var inventory = MakeMenu ("Inventory", box);
		var highlight = new GameObject ("Highlight", typeof (RectTransform));
		highlight.GetComponent<RectTransform> ().sizeDelta = Vector2.zero;
		var label = new GameObject ("Label", typeof (RectTransform)).AddComponent<Text> ();
		label.font = new Font ("Pixel");
		label.fontSize = 10;
		label.transform.SetParent (highlight.transform);
		var slots = new List<GameObject> ();
		for (int i = 1; i <= 2; i++)
		{
			var slot = new GameObject ("btnSlot" + i, typeof (RectTransform));
			slot.transform.SetParent (inventory.canvas.transform);
			slot.AddComponent<Button> ();
			slot.AddComponent<InventoryTextHighlight> ().Highlight = highlight.transform;
			slots.Add (slot);
		}
		box.uiSlots = slots.Select (s => new UISlot { uiButton = s.GetComponent<Button> () }).ToArray ();
		inventory.TurnOn (false);
		// One frame with the highlight active lets its components start before it is hidden again.
		highlight.SetActive (true);
		Engine.Frame ();
		highlight.SetActive (false);

		highlight.transform.position = new Vector3 (230f, 50f, 0f);
		events.SetSelectedGameObject (slots[1]);
		Assert.Equal ("Matches", label.text);
		Assert.True (highlight.activeSelf);
		// The label text is set on selection, but the label is only enabled on the next frame.
		Assert.False (label.enabled);
		Engine.Frame ();
		Assert.True (label.enabled);
		// The label's x offset depends on where the highlight is: -32 at x 230 and 0 at x 0.
		Assert.Equal (-32f, label.rectTransform.anchoredPosition.x);

		// Shifting by 2 moves the window from items 0 and 1 to items 2 and 3, so the
		// still-selected slot 2 now holds Photo.
		box.Shift (AC_ShiftInventory.ShiftNext, 2);
		Assert.Equal ("Photo", label.text);
		highlight.transform.position = new Vector3 (0f, 50f, 0f);
		Engine.Frame ();
		Assert.Equal (0f, label.rectTransform.anchoredPosition.x);
		// Turning the inventory menu off hides the highlight.
		inventory.TurnOff (false);
		Assert.False (highlight.activeSelf);

		var location = MakeElement<MenuButton> ("Location2");
		location.hotspotLabel = "Downtown";
		var locations = MakeMenu ("Locations", location);
		locations.TurnOn (false);
		location.uiButton.gameObject.AddComponent<LocationTextHighlight> ().Highlight = highlight.transform;
		highlight.SetActive (true);
		Engine.Frame ();
		highlight.SetActive (false);
		// With mouse input, selecting the location sets the label but leaves the highlight hidden.
		KickStarter.settingsManager.inputMethod = InputMethod.MouseAndKeyboard;
		events.SetSelectedGameObject (location.uiButton.gameObject);
		Assert.False (highlight.activeSelf);
		Assert.Equal ("Downtown", label.text);
	}

	/// <summary>
	/// The Inventory bar shows its shift arrows only while category 0 items overflow the ten slots.
	/// Whichever arrow cannot move is dimmed and disabled. A shift moves by a whole page, clamped
	/// to the items left, and the grid's left padding changes with the layout.
	/// </summary>
	[Fact]
	public void J_InventoryBar ()
	{
		KickStarter.CreateGameEngine ();
		for (int i = 0; i < 12; i++)
		{
			(i < 10 ? KickStarter.runtimeInventory.localItems : KickStarter.inventoryManager.items).Add (new InvItem (i, "Item" + i));
		}
		// Its binID is category 2, outside the box's category 0 filter, so it takes no slot.
		KickStarter.runtimeInventory.localItems.Add (new InvItem (20, "Case file") { binID = 2 });
		var box = MakeElement<MenuInventoryBox> ("InventoryBox");
		box.maxSlots = 10;
		box.limitToCategory = true;
		box.categoryIDs.Add (0);
		var left = MakeElement<MenuButton> ("ShiftLeft");
		left.buttonClickType = AC_ButtonClickType.OffsetElementSlot;
		var right = MakeElement<MenuButton> ("ShiftRight");
		right.buttonClickType = AC_ButtonClickType.OffsetElementSlot;
		right.shiftInventory = AC_ShiftInventory.ShiftNext;
		var menu = MakeMenu ("Inventory", box, left, right);
		var grid = new GameObject ("Grid", typeof (RectTransform)).AddComponent<GridLayoutGroup> ();
		grid.transform.SetParent (menu.canvas.transform);
		grid.cellSize = new Vector2 (40f, 40f);
		menu.TurnOn (false);
		var bar = new GameObject ("InventoryBar", typeof (RectTransform));
		bar.SetActive (false);
		bar.AddComponent<AutoAlignAspect> ();
		var inventory = bar.AddComponent<Inventory> ();
		inventory.m_Grid = grid;
		inventory.m_InvRoot = bar.GetComponent<RectTransform> ();
		// The bar is enabled after its grid and root are set.
		bar.SetActive (true);
		// Two more items come while the bar is open.
		KickStarter.runtimeInventory.Add (10);
		KickStarter.runtimeInventory.Add (11);

		// Twelve matching items in ten slots: the slot count stays 10 and the right arrow shifts
		// by a page of 10.
		Assert.Equal (10, box.maxSlots);
		Assert.Equal (10, right.shiftAmount);
		Assert.True (left.IsVisible);
		Assert.True (right.IsVisible);
		// At offset 0 the left arrow is dimmed to alpha 0.2 and not interactable, while the right
		// arrow is at 0.8.
		Assert.Equal (0.2f, left.uiButton.image.color.a, 4);
		Assert.False (left.uiButton.interactable);
		Assert.Equal (0.8f, right.uiButton.image.color.a, 4);
		Assert.Equal (3, grid.padding.left);

		// A page of 10 from offset 0 is clamped to the items left over: 12 minus 10 gives offset
		// 2, the last possible start.
		right.uiButton.onClick.Invoke ();
		Assert.Equal (2, box.GetOffset ());
		Assert.Equal (0.8f, left.uiButton.image.color.a, 4);
		Assert.True (left.uiButton.interactable);
		Assert.Equal (0.2f, right.uiButton.image.color.a, 4);
		Assert.False (right.uiButton.interactable);

		// Back to ten items, which fit: both arrows hide, the offset returns to 0 and the padding
		// changes from 3 to -24.
		KickStarter.runtimeInventory.Remove (11);
		KickStarter.runtimeInventory.Remove (10);
		Assert.False (left.IsVisible);
		Assert.False (right.IsVisible);
		Assert.Equal (0, box.GetOffset ());
		Assert.Equal (-24, grid.padding.left);
	}

	/// <summary>
	/// InputFieldNavigation moves between CustomInputFields with Tab and Shift+Tab and with the
	/// UIVertical axis along their explicit links. On UISubmit it clicks the submit button under
	/// mouse and keyboard input.
	/// </summary>
	[Fact]
	public void J_InputFieldNav ()
	{
		KickStarter.CreateGameEngine ();
		float vertical = 0f;
		var down = new HashSet<string> ();
		KickStarter.playerInput.InputGetAxisDelegate = name => name == "UIVertical" ? vertical : 0f;
		KickStarter.playerInput.InputGetButtonDownDelegate = name => down.Contains (name);
		var events = new GameObject ("EventSystem").AddComponent<EventSystem> ();
		var submit = new GameObject ("Submit").AddComponent<Button> ();
		int submitted = 0;
		submit.onClick.AddListener (() => submitted++);
		var fields = new List<CustomInputField> ();
		foreach (string name in new[] { "Name", "Street", "City" })
		{
			var go = new GameObject (name, typeof (RectTransform));
			// Each field is built inactive, so its navigation component starts with SubmitButton
			// already set.
			go.SetActive (false);
			var field = go.AddComponent<CustomInputField> ();
			field.textComponent = new GameObject (name + "Text").AddComponent<Text> ();
			go.AddComponent<InputFieldNavigation> ().SubmitButton = submit;
			go.SetActive (true);
			fields.Add (field);
		}
		for (int i = 0; i < 3; i++)
		{
			// Explicit links: field i goes up to i-1 and down to i+1, with no link past either
			// end.
			fields[i].navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = i > 0 ? fields[i - 1] : null, selectOnDown = i < 2 ? fields[i + 1] : null };
		}
		fields[1].Select ();
		Engine.Frame ();

		// Tab moves from field 1 to field 2 and focuses it. It is released for a frame so the next
		// Tab is a new press.
		Engine.SetKey (KeyCode.Tab, true);
		Engine.Frame ();
		Assert.Same (fields[2].gameObject, events.currentSelectedGameObject);
		Assert.True (fields[2].isFocused);
		Engine.SetKey (KeyCode.Tab, false);
		Engine.Frame ();
		// Shift+Tab goes back from field 2 to field 1.
		Engine.SetKey (KeyCode.LeftShift, true);
		Engine.SetKey (KeyCode.Tab, true);
		Engine.Frame ();
		Assert.Same (fields[1].gameObject, events.currentSelectedGameObject);
		Engine.SetKey (KeyCode.LeftShift, false);
		Engine.SetKey (KeyCode.Tab, false);
		Engine.Frame ();

		// Holding UIVertical at 1 for two frames does not move the selection yet; the move up to
		// field 0 comes on the frame the axis returns to 0.
		vertical = 1f;
		Engine.Frames (2);
		Assert.Same (fields[1].gameObject, events.currentSelectedGameObject);
		vertical = 0f;
		Engine.Frame ();
		Assert.Same (fields[0].gameObject, events.currentSelectedGameObject);

		// UISubmit stays in the set, so it reads as down on every later frame.
		down.Add ("UISubmit");
		Engine.Frame ();
		Assert.Equal (1, submitted);
		// After switching to KeyboardOrController, the next frame adds no submit and the count
		// stays 1.
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		Engine.Frame ();
		Assert.Equal (1, submitted);
	}

	/// <summary>
	/// Three components follow the input method. Under controller input the caption is indented to
	/// x 30, the Apply button has no transition and its image is set to the normal colour, and the
	/// Options menu's Back button hides. A Rewired mouse Click switches to mouse and keyboard and
	/// restores all of this.
	/// </summary>
	[Fact]
	public void J_InputMethodUI ()
	{
		KickStarter.CreateGameEngine ();
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		new GameObject ("Input").AddComponent<RewiredInputListener> ();
		new GameObject ("Highlights").AddComponent<HotspotHighlightsSwitcher> ();
		var back = MakeElement<MenuButton> ("Back");
		MakeMenu ("Options", back).TurnOn (false);
		var ui = new GameObject ("OptionsUI", typeof (RectTransform));
		ui.SetActive (false);
		var caption = new GameObject ("Caption", typeof (RectTransform)).GetComponent<RectTransform> ();
		caption.SetParent (ui.transform);
		caption.anchoredPosition = new Vector2 (12f, 5f);
		// Under controller input the caption's x becomes 30, replacing the 12 set just above.
		caption.gameObject.AddComponent<IndentTextOnController> ().ControllerIndentation = 30;
		var button = new GameObject ("Apply", typeof (RectTransform)).AddComponent<Button> ();
		button.transform.SetParent (ui.transform);
		var image = button.gameObject.AddComponent<Image> ();
		image.color = new Color (0.5f, 0.5f, 0.5f, 1f);
		button.targetGraphic = image;
		button.transition = Selectable.Transition.ColorTint;
		var transitions = ui.AddComponent<InputMethodSelectableTransitions> ();
		transitions.Selectable = button;
		// Transitions are switched off while the input method is KeyboardOrController.
		transitions.NoTransitionOnInput = InputMethod.KeyboardOrController;
		var visibility = ui.AddComponent<InputMethodElementVisibility> ();
		visibility.MenuName = "Options";
		visibility.ButtonName = "Back";
		// The Back element of the Options menu is visible only under MouseAndKeyboard.
		visibility.EnableOnInput = InputMethod.MouseAndKeyboard;
		ui.SetActive (true);
		Engine.Frame ();

		Assert.Equal (new Vector2 (30f, 5f), caption.anchoredPosition);
		Assert.Equal (Selectable.Transition.None, button.transition);
		// The grey colour given to the image is replaced by the button's normal tint while the
		// transition is off.
		Assert.Equal (button.colors.normalColor, image.color);
		Assert.False (back.IsVisible);

		// A Click from a mouse controller goes through RewiredInputListener and sets the input
		// method to MouseAndKeyboard.
		Engine.SetAction ("Click", true, Rewired.ControllerType.Mouse);
		Engine.Frame ();
		Assert.Equal (InputMethod.MouseAndKeyboard, KickStarter.settingsManager.inputMethod);
		Assert.Equal (new Vector2 (12f, 5f), caption.anchoredPosition);
		Assert.Equal (Selectable.Transition.ColorTint, button.transition);
		// The image's own grey colour comes back with the ColorTint transition.
		Assert.Equal (new Color (0.5f, 0.5f, 0.5f, 1f), image.color);
		Assert.True (back.IsVisible);
	}

	/// <summary>
	/// HotspotInquiryMode toggles inquiry mode. It flags Notebook and both hotspots, blocks
	/// raycasts on the notes, stops movement, swaps the button sprites, sets the tutorial variable
	/// and slides the page away, and a second toggle reverses all of it. With
	/// Notebook.OnlyShowInquiry on, the button keeps the close sprite in both states.
	/// </summary>
	[Fact]
	public void J_HotspotInquiry ()
	{
		KickStarter.CreateGameEngine ();
		KickStarter.variablesManager.vars.Add (new GVar (30) { label = "TutorialHotspotInquiry", type = VariableType.Boolean });
		// A static flag that decides which sprite the inquiry button shows; it is set back to
		// false at the end.
		Notebook.OnlyShowInquiry = false;
		var notebook = new GameObject ("GameEngine").AddComponent<Notebook> ();
		new GameObject ("Highlights").AddComponent<HotspotHighlightsSwitcher> ();
		var hotspots = new[] { new GameObject ("Door").AddComponent<Hotspot> (), new GameObject ("Desk").AddComponent<Hotspot> () };
		var notebookUI = MakeMenu ("Notebook");
		var portraits = new GameObject ("Portraits");
		portraits.SetActive (false);
		var page = new GameObject ("Page", typeof (RectTransform)).GetComponent<RectTransform> ();
		var away = new GameObject ("Away", typeof (RectTransform)).GetComponent<RectTransform> ();
		away.anchoredPosition = new Vector2 (0f, -300f);
		var go = new GameObject ("Inquiry");
		go.SetActive (false);
		var slider = go.AddComponent<AnimatedRectTransformMove> ();
		slider.TargetTransform = page;
		slider.EndPosition = away;
		slider.MoveTime = 0.2f;
		var mode = go.AddComponent<HotspotInquiryMode> ();
		mode.notebookSlider = slider;
		mode.toDisableOnInquiry = new GameObject ("Notes").AddComponent<Image> ();
		mode.inquiryButton = new GameObject ("InquiryButton").AddComponent<Button> ();
		mode.inquiryButton.image = mode.inquiryButton.gameObject.AddComponent<Image> ();
		var images = go.AddComponent<HotspotInquiryImages> ();
		images.NotebookInquiry = MakeSprite ("Inquiry");
		images.NotebookInquiryHighlight = MakeSprite ("InquiryHighlight");
		images.NotebookReturn = MakeSprite ("Return");
		images.NotebookReturnHighlight = MakeSprite ("ReturnHighlight");
		images.InquiryOnlyClose = MakeSprite ("Close");
		images.InquiryOnlyCloseHighlight = MakeSprite ("CloseHighlight");
		mode.images = images;
		go.SetActive (true);
		// Connections are given after the object is enabled. SetModeInstant then leaves the button
		// on the inquiry sprite with movement allowed.
		mode.SetConnections (portraits.AddComponent<Portraits> (), notebook, notebookUI);
		mode.SetModeInstant ();
		Assert.Same (images.NotebookInquiry, mode.inquiryButton.image.sprite);
		Assert.True (KickStarter.stateHandler.GetMovementSystem ());

		mode.ToggleMode ();
		Assert.True (Notebook.IsInInquiryMode);
		Assert.All (hotspots, h => Assert.True (h.IsInInquiryMode));
		Assert.False (mode.toDisableOnInquiry.raycastTarget);
		Assert.False (KickStarter.stateHandler.GetMovementSystem ());
		Assert.Same (images.NotebookReturn, mode.inquiryButton.image.sprite);
		Assert.Same (images.NotebookReturnHighlight, mode.inquiryButton.spriteState.highlightedSprite);
		// The global tutorial flag is set when inquiry mode is first entered.
		Assert.True (GlobalVariables.GetBooleanValue ("TutorialHotspotInquiry"));
		// After 20 frames the 0.2 s slide has moved the page to (0, -300).
		Engine.Frames (20);
		Assert.Equal (new Vector2 (0f, -300f), page.anchoredPosition);

		mode.ToggleMode ();
		Assert.False (Notebook.IsInInquiryMode);
		Assert.All (hotspots, h => Assert.False (h.IsInInquiryMode));
		Assert.True (mode.toDisableOnInquiry.raycastTarget);
		Assert.True (KickStarter.stateHandler.GetMovementSystem ());
		Assert.Same (images.NotebookInquiry, mode.inquiryButton.image.sprite);
		Engine.Frames (20);
		Assert.Equal (Vector2.zero, page.anchoredPosition);

		// With OnlyShowInquiry on, both toggles leave the close sprite on the button.
		Notebook.OnlyShowInquiry = true;
		mode.ToggleMode ();
		Assert.Same (images.InquiryOnlyClose, mode.inquiryButton.image.sprite);
		mode.ToggleMode ();
		Assert.Same (images.InquiryOnlyClose, mode.inquiryButton.image.sprite);
		Notebook.OnlyShowInquiry = false;
	}

	// The "HotspotHighlight" menu with its pool of markers (100 screen pixels a unit), and two hotspots with highlights.
	static (HotspotHighlightsPool pool, Transform markers, Hotspot door, Hotspot desk) MakeHighlightPool ()
	{
		// Every call starts a new engine and builds the menu, pool and hotspots afresh.
		KickStarter.CreateGameEngine ();
		Engine.SetScreen (480, 270);
		// Half the 270-pixel screen height, 135 pixels, spans 1.35 units, which gives 100 pixels
		// per unit.
		new GameObject ("CamRender").AddComponent<Camera> ().orthographicSize = 1.35f;
		var menu = MakeMenu ("HotspotHighlight");
		var holder = new GameObject ("Highlights", typeof (RectTransform));
		holder.transform.SetParent (menu.canvas.transform);
		// Adds SetupUIRenderCam by looking its type up by name in the pool's assembly.
		holder.AddComponent (typeof (HotspotHighlightsPool).Assembly.GetType ("SetupUIRenderCam"));
		var markers = new GameObject ("Pool", typeof (RectTransform)).transform;
		markers.SetParent (holder.transform);
		var pool = holder.AddComponent<HotspotHighlightsPool> ();
		pool.SelectedColor = new Color (1f, 0.9f, 0f, 1f);
		// The pool tests read back 0.4 as the icon alpha of an unselected marker and 0.7 as the
		// alpha when a single hotspot is shown without a selection.
		pool.UnselectedTransparency = 0.4f;
		pool.TriggerIconTransparency = 0.7f;
		pool.LookAt = new AimIcons { Normal = MakeSprite ("Look"), Select = MakeSprite ("LookSelected") };
		pool.WalkTo = new AimIcons { Normal = MakeSprite ("Walk"), Select = MakeSprite ("WalkSelected") };
		// The template for each marker: a Text with fader and colour components, a Point image, an
		// Icon image, and its own Canvas, whose overrideSorting marks the selected marker.
		var template = new GameObject ("HighlightTemplate", typeof (RectTransform));
		template.AddComponent<BoxCollider2D> ();
		template.AddComponent<CanvasGroup> ();
		template.AddComponent<Canvas> ();
		var marker = template.AddComponent<HotspotHighlight> ();
		marker.Text = new GameObject ("Text", typeof (RectTransform)).AddComponent<Text> ();
		marker.Text.font = new Font ("Pixel");
		marker.Text.transform.SetParent (template.transform);
		marker.Text.gameObject.AddComponent<HighlightTextFader> ();
		marker.Text.gameObject.AddComponent<SetTextColor> ();
		marker.Point = new GameObject ("Point", typeof (RectTransform)).AddComponent<Image> ();
		marker.Point.transform.SetParent (template.transform);
		marker.Icon = new GameObject ("Icon", typeof (RectTransform)).AddComponent<Image> ();
		marker.Icon.transform.SetParent (template.transform);
		marker.PointStates = new PointStates { Idle = MakeSprite ("Idle"), Selected = MakeSprite ("Selected") };
		pool.HotspotHighlightTemplate = template;
		menu.TurnOn (false);
		var hotspots = new List<Hotspot> ();
		// The door highlight is at x 1 and the desk at x -1, both at y 0.5, each with a text
		// anchor 0.5 above.
		foreach (var (name, x) in new[] { ("Door", 1f), ("Desk", -1f) })
		{
			var hotspot = new GameObject (name).AddComponent<Hotspot> ();
			hotspot.highlight = new GameObject (name + "Highlight").AddComponent<Highlight> ();
			hotspot.highlight.transform.SetParent (hotspot.transform);
			hotspot.highlight.transform.position = new Vector3 (x, 0.5f, 0f);
			hotspot.highlight.TextPositionTransform = new GameObject ("TextPosition").transform;
			hotspot.highlight.TextPositionTransform.SetParent (hotspot.highlight.transform);
			hotspot.highlight.TextPositionTransform.localPosition = new Vector3 (0f, 0.5f, 0f);
			hotspot.TurnOn ();
			hotspots.Add (hotspot);
		}
		// One frame lets the pool and hotspots start before the tests use them.
		Engine.Frame ();
		return (pool, markers, hotspots[0], hotspots[1]);
	}

	/// <summary>
	/// Returns the marker whose Hotspot is the given one, or null. GetComponentsInChildren is
	/// called without includeInactive, so inactive markers are never found. SingleOrDefault throws
	/// if two active markers share a hotspot.
	/// </summary>
	static HotspotHighlight Marker (Transform markers, Hotspot hotspot)
	{
		return markers.GetComponentsInChildren<HotspotHighlight> ().SingleOrDefault (h => h.Hotspot == hotspot);
	}

	/// <summary>
	/// HotspotHighlightsPool places one marker per hotspot in a presentation and styles the
	/// selected one. It fades out markers that are no longer shown and reuses them instead of
	/// adding new children.
	/// </summary>
	[Fact]
	public void J_HighlightPool ()
	{
		var (pool, markers, door, desk) = MakeHighlightPool ();
		var both = new HighlightsPresentation { ShowIcons = true };
		both.Add (door);
		both.Add (desk);
		both.SetSelected (door);
		pool.Show (both);

		var selected = Marker (markers, door);
		var other = Marker (markers, desk);
		Assert.Equal ("Door", selected.Text.text);
		Assert.Equal ("LookSelected", selected.Icon.sprite.name);
		// The selected marker shows its icon at full alpha, hides its point and sorts above the
		// others through its own Canvas.
		Assert.Equal (1f, selected.Icon.color.a);
		Assert.True (selected.Icon.enabled);
		Assert.False (selected.Point.enabled);
		Assert.True (selected.GetComponent<Canvas> ().overrideSorting);
		// The door highlight is at world (1, 0.5), 100 pixels a unit from the centre of the 480 by
		// 270 screen: 240 + 100 = 340 and 135 + 50 = 185. The desk at x -1 gives 240 - 100 = 140.
		Assert.Equal (new Vector2 (340f, 185f), selected.GetComponent<RectTransform> ().anchoredPosition);
		Assert.Equal ("Look", other.Icon.sprite.name);
		Assert.Equal (0.4f, other.Icon.color.a, 4);
		Assert.False (other.GetComponent<Canvas> ().overrideSorting);
		Assert.Equal (new Vector2 (140f, 185f), other.GetComponent<RectTransform> ().anchoredPosition);

		var one = new HighlightsPresentation { ShowIcons = true };
		one.Add (door);
		pool.Show (one);
		// Showing only the door, with no selection, sets its icon to 0.7. The desk marker stays
		// active until its fade ends within 20 frames.
		Assert.Equal (0.7f, selected.Icon.color.a, 4);
		Assert.True (other.gameObject.activeSelf);
		Engine.Frames (20);
		Assert.False (other.gameObject.activeSelf);
		Assert.True (selected.gameObject.activeSelf);

		pool.HideAll ();
		Assert.False (selected.gameObject.activeSelf);
		pool.Show (both);
		// Showing both again still leaves two children, so the hidden marker was reused.
		Assert.Equal (2, markers.childCount);
	}

	/// <summary>
	/// HotspotHighlightsSwitcher shows markers only for hotspots that are on and marks the active
	/// hotspot as selected. It keeps that selection when other highlights are hidden and restored,
	/// and shows nothing while the game is paused.
	/// </summary>
	[Fact]
	public void J_HighlightSwitcher ()
	{
		var (pool, markers, door, desk) = MakeHighlightPool ();
		var switcher = new GameObject ("Switcher").AddComponent<HotspotHighlightsSwitcher> ();
		desk.TurnOff ();

		switcher.ShowAll ();
		Assert.NotNull (Marker (markers, door));
		Assert.True (Marker (markers, door).gameObject.activeSelf);
		// The desk was turned off, so no active marker belongs to it.
		Assert.Null (Marker (markers, desk));

		KickStarter.playerInteraction.SetActiveHotspot (door);
		switcher.ShowAll ();
		// Once the door is the active hotspot, ShowAll sorts its marker on top.
		Assert.True (Marker (markers, door).GetComponent<Canvas> ().overrideSorting);
		// Hiding another hotspot keeps the door selected when the last highlights come back.
		switcher.Hide (desk);
		KickStarter.eventManager.Call_OnInventoryDeselect (null);
		Engine.Frame ();
		Assert.True (Marker (markers, door).GetComponent<Canvas> ().overrideSorting);

		// Setting Paused hides the first marker at once, and ShowAll while paused does not bring
		// it back.
		KickStarter.stateHandler.gameState = GameState.Paused;
		Assert.False (markers.GetChild (0).gameObject.activeSelf);
		switcher.ShowAll ();
		Assert.False (markers.GetChild (0).gameObject.activeSelf);
	}

	/// <summary>
	/// Notebook.GreyedOutClues stores greyed-out flags for each pair of clue and ConstantID, and
	/// only pairs set to true are kept. An ID of -1 throws. A character's note states come from its
	/// ConstantID, and the store survives a save and load round trip.
	/// </summary>
	[Fact]
	public void J_GreyedOutNotes ()
	{
		var notes = Notebook.GreyedOutClues;
		// The store is static, so it is cleared before use.
		notes.Clear ();
		notes.SetGreyedOut (eClue.DebraSinclair, 5, true);
		// Setting false for a pair never set adds nothing, so one entry remains.
		notes.SetGreyedOut (eClue.Soothsayer, 6, false);

		Assert.True (notes.CheckIfGreyedOut (eClue.DebraSinclair, 5));
		Assert.False (notes.CheckIfGreyedOut (eClue.Soothsayer, 5));
		Assert.False (notes.CheckIfGreyedOut (eClue.DebraSinclair, 6));
		Assert.Single (notes.GreyedOutClues);
		Assert.Equal ("Invalid ConstantID", Assert.Throws<Exception> (() => notes.SetGreyedOut (eClue.Soothsayer, -1, true)).Message);

		var debra = new GameObject ("Debra");
		debra.SetActive (false);
		debra.AddComponent<ConstantID> ().constantID = 5;
		var character = debra.AddComponent<TelvoraChar> ();
		// An all-false array passed in as the states to start from.
		var none = new bool[38];
		// A character with ConstantID 5 gets the Debra Sinclair flag set in the returned states.
		Assert.True (notes.GetNoteStates (character, none)[(int) eClue.DebraSinclair]);
		debra.GetComponent<ConstantID> ().constantID = 7;
		// For an ID with no greyed-out entries, the same array instance that was passed in comes
		// back.
		Assert.Same (none, notes.GetNoteStates (character, none));

		// Clearing drops the entry and loading the saved data restores it.
		var saved = notes.GetSaveData ();
		notes.Clear ();
		Assert.False (notes.CheckIfGreyedOut (eClue.DebraSinclair, 5));
		notes.LoadSaveData (saved);
		Assert.True (notes.CheckIfGreyedOut (eClue.DebraSinclair, 5));
		notes.SetGreyedOut (eClue.DebraSinclair, 5, false);
		Assert.False (notes.CheckIfGreyedOut (eClue.DebraSinclair, 5));
		// Loading null after valid data leaves the store empty.
		notes.LoadSaveData (saved);
		notes.LoadSaveData (null);
		Assert.Empty (notes.GetSaveData ());
	}

	/// <summary>
	/// GrassWind writes the Wind settings into the grass material. _GrassTime is Time.time times
	/// Speed and _PositionMultiplier is copied. The KRSettings reads reflect the global variables
	/// added here.
	/// </summary>
	[Fact]
	public void J_GrassWind ()
	{
		KickStarter.CreateGameEngine ();
		KickStarter.variablesManager.vars.Add (new GVar (40) { label = "AnimatedCursor", type = VariableType.Boolean, val = 0 });
		KickStarter.variablesManager.vars.Add (new GVar (41) { label = "ShowTasks", type = VariableType.Boolean, val = 1 });
		var wind = new GameObject ("Wind").AddComponent<Wind> ();
		wind.Speed = 2f;
		wind.PositionMultiplier = new Vector4 (0.5f, 0.25f, 0f, 0f);
		var grass = new GameObject ("Grass");
		grass.SetActive (false);
		// The material is shared, so the values read back below come from the renderer's
		// sharedMaterial.
		grass.AddComponent<SpriteRenderer> ().sharedMaterial = new Material (Shader.Find ("Grass"));
		var sway = grass.AddComponent<GrassWind> ();
		sway.ShowWind = true;
		grass.SetActive (true);
		// Three 0.25 s frames; _GrassTime must equal Time.time times the speed of 2.
		Engine.Frames (3, 0.25f);

		var material = grass.GetComponent<SpriteRenderer> ().sharedMaterial;
		Assert.Equal (Time.time * 2f, material.GetFloat ("_GrassTime"), 4);
		// ShowWind was set before the object was enabled, yet the material still reads 0. Only
		// after it is set again and one frame runs does it read 1.
		Assert.Equal (0f, material.GetFloat ("_ShowWind"));
		Assert.Equal (new Vector4 (0.5f, 0.25f, 0f, 0f), material.GetVector ("_PositionMultiplier"));
		sway.ShowWind = true;
		Engine.Frame (0.25f);
		Assert.Equal (1f, material.GetFloat ("_ShowWind"));
		Assert.Equal (Time.time * 2f, material.GetFloat ("_GrassTime"), 4);

		Assert.False (KRSettings.AnimatedCursor);
		Assert.True (KRSettings.ShowTasks);
		Assert.True (KRSettings.AnimatedFoliage);
	}

	/// <summary>
	/// GlassHits adds a crack child for each hit and fades the border mask in with the hit count.
	/// CheckBreak runs BreakGlass once the hits reach a limit. GlassMaskSelector gives the mask one
	/// of its variations.
	/// </summary>
	[Fact]
	public void J_GlassCracks ()
	{
		KickStarter.CreateGameEngine ();
		var pane = new GameObject ("Glass");
		pane.SetActive (false);
		var glass = pane.AddComponent<GlassHits> ();
		glass.HitTemplate = new GameObject ("Crack");
		glass.Cracks = new GameObject ("Cracks").AddComponent<SpriteRenderer> ();
		glass.BorderMask = new GameObject ("Border").AddComponent<SpriteRenderer> ();
		glass.BreakGlass = MakeCall ("BreakGlass", out Count broke);
		var mask = new GameObject ("Mask");
		mask.SetActive (false);
		var selector = mask.AddComponent<GlassMaskSelector> ();
		selector.Variations = new[] { MakeSprite ("MaskA"), MakeSprite ("MaskB") };
		pane.SetActive (true);
		mask.SetActive (true);
		Engine.Frame ();
		// The mask gets a SpriteRenderer holding one of the two variations; which one is not
		// fixed.
		Assert.Contains (mask.GetComponent<SpriteRenderer> ().sprite, selector.Variations);

		glass.ClearHits ();
		for (int i = 0; i < 4; i++)
		{
			glass.AddGlassCrack (new Vector3 (i, 1f, 0f), glass.HitTemplate);
			glass.CheckBreak ();
		}
		Engine.Frames (15);
		// 4 hits out of a limit of 10 put the mask alpha at 0.4.
		Assert.Equal (0.4f, glass.BorderMask.color.a, 4);
		// Crack children keep the hit's x and y but sit at z 10.
		Assert.Equal (new Vector3 (3f, 1f, 10f), pane.transform.GetChild (3).position);

		// The safe-zone calls made between hits raise the limit: after 10 hits the alpha is 10/11,
		// so the limit is now 11 and 10 hits do not break.
		glass.OnEnterSafeZone ();
		for (int i = 4; i < 9; i++)
		{
			glass.AddGlassCrack (Vector3.zero, glass.HitTemplate);
		}
		glass.OnEnterSafeZone ();
		glass.OnEnterSafeZone ();
		glass.AddGlassCrack (Vector3.zero, glass.HitTemplate);
		glass.CheckBreak ();
		Assert.Equal (0, broke.Runs);
		Engine.Frames (15);
		Assert.Equal (10f / 11f, glass.BorderMask.color.a, 4);
		// The eleventh hit reaches the raised limit, and BreakGlass runs once.
		glass.AddGlassCrack (Vector3.zero, glass.HitTemplate);
		glass.CheckBreak ();
		Assert.Equal (1, broke.Runs);

		// HideAll deactivates the cracks and sets the mask alpha to 0.
		glass.HideAll ();
		Assert.False (pane.transform.GetChild (0).gameObject.activeSelf);
		Assert.Equal (0f, glass.BorderMask.color.a);
		glass.ClearHits ();
		Engine.Frame ();
		// The crack children are gone one frame after ClearHits.
		Assert.Equal (0, pane.transform.childCount);
		// After clearing, 10 hits break again, so the raised limit did not carry over.
		for (int i = 0; i < 10; i++)
		{
			glass.AddGlassCrack (Vector3.zero, glass.HitTemplate);
		}
		glass.CheckBreak ();
		Assert.Equal (2, broke.Runs);
	}

	/// <summary>
	/// Footstep sounds follow the ground under the player. Entering a FootstepTrigger's area sets
	/// its ground type's clips and reverb preset after a delay. Leaving it returns at once to the
	/// scene default of Grass with reverb Off.
	/// </summary>
	[Fact]
	public void J_FootstepSurface ()
	{
		KickStarter.CreateGameEngine ();
		string folder = System.IO.Path.Combine (Engine.DataFolder, "footsteps-p3");
		System.IO.Directory.CreateDirectory (folder);
		// Empty wav files, one for each filename in the data below.
		foreach (string file in new[] { "wood1.wav", "grass1.wav" })
		{
			System.IO.File.WriteAllBytes (System.IO.Path.Combine (folder, file), new byte[0]);
		}
		var wood = ScriptableObject.CreateInstance<FootstepSoundsData> ();
		wood.GroundType = GroundType.Wood;
		wood.SoundFilenames = new[] { "wood1" };
		var grass = ScriptableObject.CreateInstance<FootstepSoundsData> ();
		grass.GroundType = GroundType.Grass;
		grass.SoundFilenames = new[] { "grass1" };
		var collection = ScriptableObject.CreateInstance<FootstepSoundsCollection> ();
		collection.FootstepSounds = new List<FootstepSoundsData> { wood, grass };
		Footsteps.ReadFootsteps (collection, null, AssetBundle.LoadFromFile (folder));
		var settings = new GameObject ("FootstepSettings");
		settings.SetActive (false);
		settings.AddComponent<FootstepSettings> ().DefaultGroundType = GroundType.Grass;
		settings.SetActive (true);

		var kathy = new GameObject ("Kathy").AddComponent<Player> ();
		// Kathy starts at x -5, outside the 2 by 2 boxes centred on the origin.
		kathy.transform.position = new Vector3 (-5f, 0f, 0f);
		var feet = new GameObject ("Feet");
		feet.transform.SetParent (kathy.transform);
		var steps = feet.AddComponent<FootstepSounds> ();
		var reverb = feet.AddComponent<AudioReverbFilter> ();
		var floor = new GameObject ("WoodFloor").AddComponent<FootstepTrigger> ();
		floor.groundType = GroundType.Wood;
		floor.reverbPreset = AudioReverbPreset.Hallway;
		// Two AC triggers, of types 0 and 2, share the floor's 2 by 2 area at the origin.
		foreach (int type in new[] { 0, 2 })
		{
			var trigger = new GameObject ("Trigger" + type);
			trigger.transform.SetParent (floor.transform);
			trigger.AddComponent<BoxCollider2D> ().size = new Vector2 (2f, 2f);
			trigger.AddComponent<AC_Trigger> ().triggerType = type;
		}
		// An unrelated trigger on the same spot, not under any FootstepTrigger; the wood sounds
		// below show it does not take over.
		var elsewhere = new GameObject ("OtherTrigger");
		elsewhere.AddComponent<BoxCollider2D> ().size = new Vector2 (2f, 2f);
		elsewhere.AddComponent<AC_Trigger> ();
		Engine.Frame ();

		kathy.transform.position = Vector3.zero;
		Engine.Frame ();
		// The change is not immediate: the clips are still empty one frame after Kathy enters.
		Assert.Empty (steps.footstepSounds);
		Engine.Frames (10);
		Assert.Equal (new[] { "wood1" }, Array.ConvertAll (steps.footstepSounds, c => c.name));
		Assert.Equal (AudioReverbPreset.Hallway, reverb.reverbPreset);

		// x 5 is outside every box, so the Grass clips return and the reverb is Off on the next
		// frame.
		kathy.transform.position = new Vector3 (5f, 0f, 0f);
		Engine.Frame ();
		Assert.Equal (new[] { "grass1" }, Array.ConvertAll (steps.footstepSounds, c => c.name));
		Assert.Equal (AudioReverbPreset.Off, reverb.reverbPreset);
	}

	/// <summary>
	/// FootstepSettings loads clips from the footsteps folder under streaming assets when enabled
	/// and calls OnFinishLoading once on the next frame. It keeps the default animations and, for a
	/// missing file, logs an error and leaves a null slot. Asking for a ground type with no data
	/// throws InvalidOperationException.
	/// </summary>
	[Fact]
	public void J_FootstepBank ()
	{
		var log = new List<string> ();
		// Collects log messages so the load error can be found below.
		Application.logMessageReceived += (text, stack, type) => log.Add (text);
		string folder = System.IO.Path.Combine (Application.streamingAssetsPath, "footsteps");
		System.IO.Directory.CreateDirectory (folder);
		// Only w1 exists on disk; w2 is listed in the data but absent.
		System.IO.File.WriteAllBytes (System.IO.Path.Combine (folder, "w1.wav"), new byte[0]);
		var wood = ScriptableObject.CreateInstance<FootstepSoundsData> ();
		wood.GroundType = GroundType.Wood;
		wood.SoundFilenames = new[] { "w1", "w2" };
		var animations = ScriptableObject.CreateInstance<FootstepAnimationsData> ();
		int loaded = 0;
		Footsteps.OnFinishLoading = () => loaded++;

		// The scene's settings load the bundle of step sounds from the streaming assets once.
		var settings = AddInactive<FootstepSettings> ("FootstepSettings");
		settings.FootstepSounds = ScriptableObject.CreateInstance<FootstepSoundsCollection> ();
		settings.FootstepSounds.FootstepSounds = new List<FootstepSoundsData> { wood };
		settings.DefaultFootstepAnimations = animations;
		settings.DefaultGroundType = GroundType.Wood;
		settings.gameObject.SetActive (true);
		// The scene ground type is set as soon as the settings enable, while loading has not
		// finished.
		Assert.Equal (GroundType.Wood, FootstepSettings.SceneGroundType);
		Assert.False (Footsteps.HasLoadedFootsteps ());
		Engine.Frame ();
		// The callback is static, so it is cleared once the frame has run.
		Footsteps.OnFinishLoading = null;
		Assert.Equal (1, loaded);
		Assert.True (Footsteps.HasLoadedFootsteps ());
		Assert.Same (animations, Footsteps.DefaultFootstepAnimations);
		var sounds = Footsteps.GetSoundsForType (GroundType.Wood);
		Assert.Equal ("w1", sounds[0].name);
		// Slots follow SoundFilenames order, so the missing w2 leaves null at index 1.
		Assert.Null (sounds[1]);
		Assert.Contains ("ERROR: Failed to load audio clip w2", log);
		Assert.Null (Footsteps.GetSoundClip ("w2"));
		Assert.Throws<InvalidOperationException> (() => Footsteps.GetSoundsForType (GroundType.Grass));
	}
}
