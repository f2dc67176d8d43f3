// Jobs of ../shared/jobs/part5.md, from its end backward.
using System.Collections.Generic;
using AC;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Xunit;

public class Part5BackTests : EngineTest
{
	/// <summary>
	/// Builds a variable with the given id, label, integer value and text value, in the form every
	/// test here uses for global, local and component variables.
	/// </summary>
	static GVar Var (int id, string label, int value = 0, string text = "")
	{
		return new GVar (id) { label = label, val = value, textVal = text };
	}

	// The notebook's note button (its label in a mask of 200 px) and the writer that rewrites it, as the scene holds them.
	static WriteTextAnimation MakeNoteWriter (string oldText, string newText, out MenuButton note, out RectTransform mask, out Text label)
	{
		var canvas = new GameObject ("NotebookCanvas", typeof (RectTransform)).AddComponent<Canvas> ();
		var buttonObject = new GameObject ("Note3", typeof (RectTransform));
		// The hierarchy is canvas, then button, then mask, then text. The mask's starting width of
		// 200 is the width that both writer tests expect again once the writing ends.
		buttonObject.transform.SetParent (canvas.transform);
		buttonObject.AddComponent<Button> ();
		mask = new GameObject ("Mask", typeof (RectTransform)).GetComponent<RectTransform> ();
		mask.SetParent (buttonObject.transform);
		mask.sizeDelta = new Vector2 (200f, 20f);
		label = new GameObject ("Text", typeof (RectTransform)).AddComponent<Text> ();
		label.transform.SetParent (mask);
		// Font size 10 sets the widths the tests work from. For example, the 8 characters of "Buy
		// milk" give the 80 px that the first test checks against.
		label.fontSize = 10;
		note = ScriptableObject.CreateInstance<MenuButton> ();
		note.title = "Note3";
		note.label = oldText;
		// The button starts hidden so the tests can see the writer make it visible.
		note.isVisible = false;
		NewMenu ("Notebook", canvas, note).TurnOn (false);
		var host = new GameObject ("NoteWriter");
		var variables = host.AddComponent<Variables> ();
		// The writer is given the button's title, the new text and the line id 12 through
		// variables looked up by label. The tests expect that 12 to end up on note.lineID.
		variables.vars.AddRange (new[] { Var (0, "TextButtonName", text: "Note3"), Var (1, "NewText", text: newText), Var (2, "NewTextID", 12) });
		var writer = host.AddComponent<WriteTextAnimation> ();
		writer.Variables = variables;
		writer.TextButtonMenuName = "Notebook";
		return writer;
	}

	[Fact]
	public void J_WriteTextAnimation ()
	{
		KickStarter.CreateGameEngine ();
		var writer = MakeNoteWriter ("Buy milk", "Buy milk today", out MenuButton note, out RectTransform mask, out Text label);
		// The writer runs as a waiting step of an action list, so the list counts as running until
		// the writing is finished.
		var run = ScriptableObject.CreateInstance<ActionRunWaitableScript> ();
		run.WaitableScript = writer;
		run.willWait.Value = true;
		var list = new GameObject ("Write").AddComponent<Cutscene> ();
		list.actions.Add (run);
		Engine.Frame ();

		list.Interact ();
		Engine.Frame ();
		Assert.True (note.IsVisible);
		// The new text is longer: the label changes at once, the mask grows from 8 to 14 characters of 10 px at 0.025 s a pixel.
		Assert.Equal ("Buy milk today", note.label);
		Assert.Equal (12, note.lineID);
		// One frame in, the mask is about 8 characters × 10 px = 80 px wide.
		Assert.InRange (mask.sizeDelta.x, 80f, 82f);
		// 25 frames of 0.03 s add up to 0.75 s. At 0.025 s a pixel that is 30 px more, so the mask
		// is about 110 px.
		Engine.Frames (25, 0.03f);
		Assert.InRange (mask.sizeDelta.x, 108f, 112f);
		Assert.True (KickStarter.actionListManager.IsListRunning (list));

		// The test allows up to 100 frames for the list to stop. At that point the mask is back at
		// its 200 px width and the label shows the new text.
		Assert.True (Engine.RunUntil (() => !KickStarter.actionListManager.IsListRunning (list), 100));
		Assert.Equal (200f, mask.sizeDelta.x);
		Assert.Equal ("Buy milk today", label.text);
	}

	[Fact]
	public void J_WeatherVisuals_AnimationFollowsWeather ()
	{
		KickStarter.CreateGameEngine ();
		// Global variable 1 holds the weather as an integer, and it starts as Rainy.
		KickStarter.variablesManager.vars.Add (Var (1, "g_Weather", (int)Weather.Rainy));
		var chimney = new GameObject ("Chimney");
		// The chimney stays inactive while SpriteAnim and WeatherAnimation are set up, so both see
		// their fields once it is enabled.
		chimney.SetActive (false);
		var anim = chimney.AddComponent<PowerTools.SpriteAnim> ();
		var smoke = Engine.Clip ("Smoke", 1f, true);
		var rainSmoke = Engine.Clip ("SmokeRain", 1f, true);
		anim.DefaultAnim = smoke;
		chimney.AddComponent<WeatherAnimation> ().Rainy = rainSmoke;
		chimney.SetActive (true);
		// After the first frame the default smoke still plays. The rainy clip is expected to
		// appear only once a scene-start event fires.
		Engine.Frame ();
		Assert.Same (smoke, anim.CurrentClip);

		KickStarter.eventManager.Call_OnStartScene ();
		Assert.Same (rainSmoke, anim.CurrentClip);
		Assert.True (anim.Playing);
		// Cloudy has no clip: the starting default plays again.
		GlobalVariables.SetIntegerValue (1, (int)Weather.Cloudy);
		// A finished load makes the weather be read again. DefaultAnim still being the smoke clip
		// shows that only the current clip was swapped, not the default.
		KickStarter.eventManager.Call_OnFinishLoading ();
		Assert.Same (smoke, anim.CurrentClip);
		Assert.Same (smoke, anim.DefaultAnim);
	}

	[Fact]
	public void J_WaterReflection_DynamicCamera ()
	{
		KickStarter.CreateGameEngine ();
		var kathy = new GameObject ("Kathy").AddComponent<NPC> ();
		// The character is scaled by 2, while the expected camera and pivot values below follow
		// the sprite's own size.
		kathy.transform.localScale = new Vector3 (2f, 2f, 1f);
		var body = new GameObject ("Body").AddComponent<SpriteRenderer> ();
		body.transform.SetParent (kathy.transform, false);
		// The sprite is 32×64 px with a bottom-centre pivot at 16 px a unit, which makes it 2×4
		// units.
		body.sprite = Sprite.Create (new Texture2D (32, 64), new Rect (0f, 0f, 32f, 64f), new Vector2 (0.5f, 0f), 16f);
		var nodes = body.gameObject.AddComponent<PowerTools.SpriteAnimNodes> ();
		// Node 1 sits at (0,8). The test expects the reflection to be placed by this node.
		Engine.SetSpriteAnimNode (nodes, 1, new Vector2 (0f, 8f));
		var water = new GameObject ("Reflection");
		var mirrored = new GameObject ("Sprite").AddComponent<SpriteRenderer> ();
		mirrored.transform.SetParent (water.transform, false);
		var camera = new GameObject ("ReflectionCam").AddComponent<Camera> ();
		camera.transform.SetParent (water.transform, false);
		var reflection = water.AddComponent<WaterReflection> ();
		reflection.Character = kathy;
		reflection.CharacterRenderer = body;
		reflection.CharacterAnimNodes = nodes;
		reflection.reflectionSprite = mirrored.transform;
		reflection.reflectionCamera = camera;
		reflection.perspectiveScaleModifier = 0.5f;
		Engine.Frame ();

		// The camera renders the character's 32×64 sprite rect into a texture that the reflection shows, placed by node 1.
		Assert.True (camera.gameObject.activeSelf);
		Assert.Equal (32, camera.targetTexture.width);
		Assert.Equal (64, camera.targetTexture.height);
		// The expected orthographic size of 2 and camera height of 2 both equal half of the
		// sprite's 4-unit height.
		Assert.Equal (2f, camera.orthographicSize);
		Assert.Equal (new Vector3 (0f, 2f, 0f), camera.transform.localPosition);
		Assert.NotSame (body.sprite, mirrored.sprite);
		// The pivot (16,0) is the bottom centre of the 32 px wide rendered texture, matching the
		// body sprite's own pivot.
		Assert.Equal (new Vector2 (16f, 0f), mirrored.sprite.pivot);
		Assert.Equal (new Vector3 (0f, -0.25f, 0f), mirrored.transform.localPosition);
		// A y scale of -0.5 is the mirror flip multiplied by perspectiveScaleModifier 0.5.
		Assert.Equal (new Vector3 (1f, -0.5f, 1f), mirrored.transform.localScale);

		// Forcing a static sprite is expected to release the render texture, switch the camera
		// off, and show the body's own sprite directly.
		reflection.forceStaticSprite = true;
		Engine.Frame ();
		Assert.Null (camera.targetTexture);
		Assert.False (camera.gameObject.activeSelf);
		Assert.Same (body.sprite, mirrored.sprite);
	}

	[Fact]
	public void J_WaterLine ()
	{
		var rocks = new GameObject ("Rocks");
		var rock = new GameObject ("Rock").AddComponent<RockSplash> ();
		rock.transform.SetParent (rocks.transform);
		rock.transform.position = new Vector3 (3f, 5f, 0f);
		rock.SplashOffset = 0.5f;
		rock.Splash = new GameObject ("Splash");
		rock.Splash.SetActive (false);
		var line = new GameObject ("WaterLine");
		// The water line stays inactive until RocksRoot and both marks are set, so on enable it
		// finds the rock under the root.
		line.SetActive (false);
		var water = line.AddComponent<WaterLine> ();
		water.RocksRoot = rocks;
		water.MaxPosition = new GameObject ("Max").transform;
		water.MaxPosition.position = new Vector3 (0f, 2f, 0f);
		water.MinPosition = new GameObject ("Min").transform;
		water.MinPosition.position = new Vector3 (0f, -2f, 0f);
		line.SetActive (true);
		Engine.Frame ();
		// The water line is expected to hand itself to every RockSplash under RocksRoot.
		Assert.Same (water, rock.WaterLine);
		Assert.False (rock.Splash.activeSelf);

		// Halfway between the marks the water is at y 0.
		Assert.False (water.HasHitWater (0f, 0.5f));
		Assert.True (water.HasHitWater (0.9f, 0.25f));
		// The rock drops below the water level of y 0. Its splash is then expected to turn on at
		// the water level, at the rock's x.
		rock.transform.position = new Vector3 (3f, -0.1f, 0f);
		Engine.Frame ();
		Assert.True (rock.Splash.activeSelf);
		Assert.Equal (new Vector3 (3f, 0f, 0f), rock.Splash.transform.position);
	}

	// The scene's camera rig: the main camera with its pixel-perfect settings, and the camera that renders to a texture.
	static void MakeCameras ()
	{
		var render = new GameObject ("CamRender").AddComponent<Camera> ();
		// The 480×270 texture sets the reference size behind the 480-wide measures used in the
		// VOText and TextBottomPositioning tests.
		render.targetTexture = new RenderTexture (480, 270, 0);
		var main = new GameObject ("CamMain");
		main.tag = "MainCamera";
		main.AddComponent<Camera> ();
		main.AddComponent<UnityEngine.U2D.PixelPerfectCamera> ();
		main.AddComponent<CustomCamera2D> ();
	}

	[Fact]
	public void J_VOText ()
	{
		KickStarter.CreateGameEngine ();
		Engine.SetScreen (1920, 1080);
		MakeCameras ();
		Engine.Frame ();

		var line = new GameObject ("Line", typeof (RectTransform));
		line.SetActive (false);
		var text = line.AddComponent<VOText> ();
		text.Prefix = "> ";
		text.AspectAlign = true;
		text.rectTransform.localPosition = new Vector3 (40f, 0f, 0f);
		text.rectTransform.sizeDelta = new Vector2 (100f, 20f);
		line.SetActive (true);
		// The width of 100 set while inactive is replaced on enable. 480 and 360 are the widths at
		// 16:9 and 4:3 for a height of 270, and the expected 432 here and 312 below are each 48
		// less than those.
		Assert.Equal (new Vector2 (432f, 20f), text.rectTransform.sizeDelta);

		// The escaped quotes in the source string are expected to come out as plain quotes, with
		// Prefix put in front.
		text.text = "say \\\"hi\\\"";
		Assert.Equal ("> say \"hi\"", text.text);
		// A null text is expected to read as an empty string, without the prefix.
		text.text = null;
		Assert.Equal ("", text.text);

		Engine.SetScreen (1440, 1080);
		Engine.Frame ();
		Assert.Equal (312f, text.rectTransform.sizeDelta.x, 3);
		// While the line is inactive, the switch back to 1920×1080 is not applied, so the width
		// stays at 312.
		line.SetActive (false);
		Engine.SetScreen (1920, 1080);
		Engine.Frame ();
		Assert.Equal (312f, text.rectTransform.sizeDelta.x, 3);

		// Right-aligned: fits its preferred width, up to the screen's edge less 5% of 480.
		var right = new GameObject ("Right", typeof (RectTransform)).AddComponent<VOText> ();
		right.AlignRight = true;
		right.fontSize = 10;
		right.rectTransform.localPosition = new Vector3 (400f, 0f, 0f);
		right.text = "hi";
		// With font size 10, "hi" fits in 20 px, while 50 characters are capped at 376.
		Assert.Equal (20f, right.rectTransform.sizeDelta.x, 3);
		right.text = new string ('x', 50);
		Assert.Equal (376f, right.rectTransform.sizeDelta.x, 3);
	}

	/// <summary>
	/// Each keyboard gets a focus key and a close button as children. It also gets an output
	/// manager, whose InputTarget the tests check after switching.
	/// </summary>
	static HeathenEngineering.UIX.Keyboard MakeKeyboard (string name, Transform parent)
	{
		var board = new GameObject (name);
		board.transform.SetParent (parent);
		var keyboard = board.AddComponent<HeathenEngineering.UIX.Keyboard> ();
		board.AddComponent<HeathenEngineering.UIX.KeyboardOutputManager> ();
		keyboard.FocusKey = new GameObject (name + "Q");
		keyboard.FocusKey.transform.SetParent (board.transform);
		keyboard.CloseButton = new GameObject (name + "Close").AddComponent<Button> ();
		keyboard.CloseButton.transform.SetParent (board.transform);
		return keyboard;
	}

	[Fact]
	public void J_VirtualKeyboard ()
	{
		KickStarter.CreateGameEngine ();
		// Three languages but only two keyboards, so Japanese (index 2) has to fall back to
		// English.
		KickStarter.speechManager.languages = new List<string> { "English", "German", "Japanese" };
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		new GameObject ("EventSystem").AddComponent<EventSystem> ();
		var held = new HashSet<string> ();
		var down = new HashSet<string> ();
		// Button queries are routed to the two sets, so the test drives input by adding names to
		// them and clearing them.
		KickStarter.playerInput.InputGetButtonDelegate = name => held.Contains (name);
		KickStarter.playerInput.InputGetButtonDownDelegate = name => down.Contains (name);

		var canvas = new GameObject ("VirtualKeyboardCanvas", typeof (RectTransform)).AddComponent<Canvas> ();
		canvas.gameObject.AddComponent<VirtualKeyboardExit> ();
		var boards = new GameObject ("SwitchingKeyboards");
		boards.transform.SetParent (canvas.transform);
		var switcher = boards.AddComponent<VirtualKeyboardSwitcher> ();
		var english = MakeKeyboard ("English", boards.transform);
		var german = MakeKeyboard ("German", boards.transform);
		// German starts inactive, and the switcher is expected to show the keyboard for the
		// current language.
		german.gameObject.SetActive (false);
		var backspace = new GameObject ("Backspace").AddComponent<Button> ();
		backspace.transform.SetParent (german.transform);
		var repeat = backspace.gameObject.AddComponent<VirtualKeyboardInput> ();
		repeat.ShortcutInputName = "KeyboardBackspace";
		// The repeatable backspace sits on the German board, which is the active one when the
		// held-key checks run.
		repeat.IsRepeatable = true;
		int presses = 0;
		backspace.onClick.AddListener (() => presses++);
		switcher.Keyboards = new LanguageKeyboards { english = english, german = german };
		switcher.KeyboardExit = canvas.GetComponent<VirtualKeyboardExit> ();
		var menu = ScriptableObject.CreateInstance<Menu> ();
		menu.title = "VirtualKeyboard";
		menu.canvas = canvas;
		KickStarter.menuManager.menus.Add (menu);

		Assert.False (PlayerMenus.GetMenuWithName ("VirtualKeyboard").IsOn ());
		var field = new GameObject ("Name");
		field.SetActive (false);
		var label = new GameObject ("Text").AddComponent<Text> ();
		label.transform.SetParent (field.transform);
		var input = field.AddComponent<CustomInputField> ();
		input.textComponent = label;
		input.text = "Kim";
		field.SetActive (true);
		Engine.Frame ();

		// Opened for a field: the keyboard of the language, aimed at the field, its first key selected.
		switcher.SetInputTarget (input);
		menu.TurnOn (false);
		Engine.Frame ();
		Assert.True (english.gameObject.activeSelf);
		Assert.False (german.gameObject.activeSelf);
		// The caret is expected at 3, the end of "Kim".
		Assert.Equal (3, input.selectionFocusPosition);
		Assert.Same (english.FocusKey, EventSystem.current.currentSelectedGameObject);
		Assert.Same (input, english.GetComponent<HeathenEngineering.UIX.KeyboardOutputManager> ().InputTarget);

		// Language index 1 is German in the list above.
		Options.SetLanguage (1);
		Assert.False (english.gameObject.activeSelf);
		Assert.True (german.gameObject.activeSelf);
		Assert.Same (german.FocusKey, EventSystem.current.currentSelectedGameObject);
		Assert.Same (input, german.GetComponent<HeathenEngineering.UIX.KeyboardOutputManager> ().InputTarget);
		// A language with no keyboard of its own gets the English one.
		Options.SetLanguage (2);
		Assert.True (english.gameObject.activeSelf);
		Assert.False (german.gameObject.activeSelf);
		Options.SetLanguage (1);

		// A held shortcut presses once, again after 0.5 s, then every 0.11 s.
		held.Add ("KeyboardBackspace");
		// At 0.05 s a frame, 9 frames are 0.45 s, 12 are 0.6 s and 15 are 0.75 s. These are the
		// times at which 1, 2 and 3 presses are expected.
		Engine.Frames (9, 0.05f);
		Assert.Equal (1, presses);
		Engine.Frames (3, 0.05f);
		Assert.Equal (2, presses);
		Engine.Frames (3, 0.05f);
		Assert.Equal (3, presses);
		held.Clear ();
		// Once the button is released, 10 more frames add no presses.
		Engine.Frames (10, 0.05f);
		Assert.Equal (3, presses);

		// The English close button no longer closes; the German one does.
		english.CloseButton.onClick.Invoke ();
		Assert.True (menu.IsOn ());
		german.CloseButton.onClick.Invoke ();
		Assert.False (menu.IsOn ());
		menu.TurnOn (false);
		Engine.Frame ();
		// A UICancel press is expected to close the reopened keyboard menu as well.
		down.Add ("UICancel");
		Engine.Frame ();
		Assert.False (menu.IsOn ());
	}

	[Fact]
	public void J_TreeWind ()
	{
		KickStarter.CreateGameEngine ();
		var wind = new GameObject ("Wind").AddComponent<Wind> ();
		// The direction of -1 is why the expected wind value w below is the negated noise.
		wind.WindDirection = -1f;
		var tree = new GameObject ("Tree").AddComponent<TreeAnimation> ();
		tree.Strength = 2f;
		tree.BaseSkew = 1f;
		tree.BaseRotate = 0.5f;
		tree.TimeOffset = 0.3f;
		var crown = new GameObject ("Crown");
		crown.SetActive (false);
		crown.transform.position = new Vector3 (1.7f, 0.4f, 0f);
		crown.AddComponent<SpriteRenderer> ().sprite = Sprite.Create (new Texture2D (16, 48), new Rect (0f, 0f, 16f, 48f), new Vector2 (0.5f, 0f), 16f);
		var leaves = new GameObject ("Leaves").AddComponent<ParticleSystem> ();
		leaves.transform.SetParent (crown.transform, false);
		var emission = leaves.emission;
		emission.rateOverTimeMultiplier = 20f;
		var layer = crown.AddComponent<TreeLayer> ();
		layer.TimeOffset = 0.2f;
		layer.LayerSkew = 0.25f;
		layer.LayerRotate = 4f;
		layer.ParticleRate = AnimationCurve.Linear (-8f, 0f, 8f, 1f);
		crown.SetActive (true);
		tree.TreeLayers = new List<TreeLayer> { layer };
		// A single frame of 0.37 s sets the time the tree samples.
		Engine.Frame (0.37f);

		// Noise in 0..1 becomes −1..1, turned by the wind's direction and scaled by strength × 1.5.
		float w = -(wind.GetWindNoise (crown.transform.position, 0.5f) * 2f - 1f);
		Assert.NotEqual (0f, w, 2);
		var material = crown.GetComponent<SpriteRenderer> ().material;
		// Strength 2 × 1.5 gives 3, scaled here by LayerSkew 0.25.
		Assert.Equal (w * 3f * 0.25f, material.GetFloat ("_Wind"), 4);
		// The 48 px sprite at 16 px a unit is 3 units tall.
		Assert.Equal (3f, material.GetFloat ("_Height"), 4);
		Assert.Equal ((Vector4)crown.transform.position, material.GetVector ("_Origin"));
		// DeltaAngle compares the angles modulo 360, since the stored rotation is in 0..360.
		Assert.Equal (Mathf.DeltaAngle (0f, w * 3f * 2f), Mathf.DeltaAngle (0f, crown.transform.rotation.eulerAngles.z), 3);
		// The linear curve maps w³ × 8 in -8..8 onto 0..1, which is then multiplied by the
		// particle system's starting rate of 20.
		Assert.Equal ((w * w * w * 8f + 8f) / 16f * 20f, leaves.emission.rateOverTimeMultiplier, 3);

		// An inactive layer is left as it is.
		crown.SetActive (false);
		// With the layer inactive, another 0.2 s frame leaves _Wind at its earlier value.
		Engine.Frame (0.2f);
		Assert.Equal (w * 3f * 0.25f, material.GetFloat ("_Wind"), 4);
	}

	[Fact]
	public void J_TreeVariation ()
	{
		var tree = new GameObject ("Tree");
		tree.SetActive (false);
		var mover = tree.AddComponent<ObjectMoveToPoint> ();
		mover.BothDirections = false;
		mover.MoveTime = 2f;
		mover.StartPoint = new GameObject ("Start").transform;
		mover.EndPoint = new GameObject ("End").transform;
		// The end point's scale of 2 is expected not to show, because the variation's range
		// decides the scale.
		mover.EndPoint.localScale = new Vector3 (2f, 2f, 2f);
		var variation = tree.AddComponent<TreeVariation> ();
		variation.MinScaling = 0.2f;
		variation.MaxScaling = 0.4f;
		mover.MoveVariation = variation;
		tree.SetActive (true);

		mover.Restart ();
		Vector3 scale = tree.transform.localScale;
		Assert.InRange (scale.x, 0.2f, 0.4f);
		Assert.Equal (scale.x, scale.y);
		Assert.Equal (scale.x, scale.z);
		// Equal Min and Max pin the scale to exactly 0.7 on every axis.
		variation.MinScaling = variation.MaxScaling = 0.7f;
		mover.Restart ();
		Assert.Equal (new Vector3 (0.7f, 0.7f, 0.7f), tree.transform.localScale);
	}

	// A step that keeps the parameters it was run with.
	class Record : AC.Action
	{
		public List<string> Runs = new List<string> ();
		public override float Run ()
		{
			var p = parentList.parameters;
			// With two parameters the record reads "text number", as in "Success 0"; with one it
			// holds only the text, as in "Result2".
			Runs.Add (p.Count > 1 ? p[0].stringValue + " " + p[1].intValue : p[0].stringValue);
			return 0f;
		}
	}

	/// <summary>
	/// Builds a parameterised list with one parameter per given type, with ids counting up from 0,
	/// and a single Record step as its only action.
	/// </summary>
	static Record RecordingList (string name, out Cutscene list, params ParameterType[] types)
	{
		list = new GameObject (name).AddComponent<Cutscene> ();
		list.useParameters = true;
		for (int i = 0; i < types.Length; i++)
		{
			list.parameters.Add (new ActionParameter (i) { parameterType = types[i] });
		}
		var record = ScriptableObject.CreateInstance<Record> ();
		list.actions.Add (record);
		return record;
	}

	[Fact]
	public void J_Toolbox ()
	{
		KickStarter.CreateGameEngine ();
		var canvas = new GameObject ("ToolboxCanvas", typeof (RectTransform)).AddComponent<Canvas> ();
		var menu = ScriptableObject.CreateInstance<Menu> ();
		menu.title = "Toolbox";
		menu.canvas = canvas;
		var tools = new[] { eTool.Wrench11, eTool.PliersCut, eTool.Multimeter, eTool.PliersGeneric, eTool.ScrewCrossBig, eTool.HexKeys, eTool.Wrench8, eTool.Mallet };
		var images = new Dictionary<eTool, Image> ();
		var pickup = AudioClip.Create ("Pickup", 44100, 1, 44100, false);
		foreach (eTool tool in tools)
		{
			var button = new GameObject (tool.ToString (), typeof (RectTransform));
			button.transform.SetParent (canvas.transform);
			images[tool] = button.AddComponent<Image> ();
			// Each tool button starts as transparent white, so a selection shows up as a colour
			// change.
			images[tool].color = new Color (1f, 1f, 1f, 0f);
			button.AddComponent<Button> ();
			var tag = button.AddComponent<ToolboxTool> ();
			tag.toolID = tool;
			tag.pickupSound = pickup;
			var element = ScriptableObject.CreateInstance<MenuButton> ();
			element.title = tool.ToString ();
			element.isClickable = true;
			menu.elements.Add (element);
		}
		var handIn = ScriptableObject.CreateInstance<MenuButton> ();
		handIn.title = "HandIn";
		handIn.isClickable = true;
		menu.elements.Add (handIn);
		KickStarter.menuManager.menus.Add (menu);

		// The canvas is inactive while the variables and the Toolbox are added, so the Toolbox
		// finds CurrentToolBatch when enabled.
		canvas.gameObject.SetActive (false);
		canvas.gameObject.AddComponent<Variables> ().vars.Add (Var (0, "CurrentToolBatch"));
		GVar batch = canvas.GetComponent<Variables> ().GetVariable ("CurrentToolBatch");
		var toolbox = canvas.gameObject.AddComponent<Toolbox> ();
		Record delivered = RecordingList ("Deliver", out Cutscene deliver, ParameterType.String, ParameterType.Integer);
		Record requested = RecordingList ("Request", out Cutscene request, ParameterType.String, ParameterType.Integer);
		toolbox.DeliverAL = deliver;
		toolbox.ToolRequestAL = request;
		var sfx = new GameObject ("ToolSound").AddComponent<Sound> ();
		toolbox.SFX = new[] { sfx };
		menu.TurnOn (false);
		Engine.Frame ();
		// Clicks the named element of the Toolbox menu, then runs one frame.
		void Click (string title) { menu.GetElementWithName (title).ProcessClick (menu, 0, MouseState.SingleClick); Engine.Frame (); }

		Click ("HandIn");
		// Handing in with nothing picked reports NoSelected for batch 0.
		Assert.Equal ("NoSelected 0", delivered.Runs[0]);
		Click ("Wrench11");
		// A picked tool turns yellow.
		Assert.Equal (new Color (1f, 1f, 0f, 1f), images[eTool.Wrench11].color);
		Click ("HandIn");
		Assert.Equal ("Success 0", delivered.Runs[1]);
		// A correct hand-in moves the batch to 1, hides the delivered tool and plays its pickup
		// sound on the first SFX source.
		Assert.Equal (1, batch.IntegerValue);
		Assert.False (images[eTool.Wrench11].gameObject.activeSelf);
		Assert.True (sfx.IsPlayingClip (pickup));

		Click ("Multimeter");
		Click ("PliersCut");
		Click ("HandIn");
		// This pair reports Checkpoint for batch 1. The next hand-in already reports batch 2.
		Assert.Equal ("Checkpoint 1", delivered.Runs[2]);
		Click ("PliersGeneric");
		Click ("HandIn");
		// A single tool where the batch wants more reports WrongNumber, and the batch stays at 2.
		Assert.Equal ("WrongNumber 2", delivered.Runs[3]);
		Assert.Equal (2, batch.IntegerValue);
		Click ("ScrewCrossBig");
		Click ("HandIn");
		Assert.Equal ("Success 2", delivered.Runs[4]);

		// A wrong tool in batch 3 falls back to the checkpoint at 2.
		Click ("HexKeys");
		Click ("Wrench8");
		Click ("Mallet");
		Click ("Mallet");
		// Clicking a picked tool again unpicks it and brings back the transparent colour.
		Assert.Equal (new Color (1f, 1f, 1f, 0f), images[eTool.Mallet].color);
		Click ("Mallet");
		Click ("HandIn");
		Assert.Equal ("Failure 3", delivered.Runs[5]);
		Assert.Equal (2, batch.IntegerValue);

		toolbox.RequestTools ();
		Engine.Frame ();
		// The request list's first parameter is expected to read 3 after the fallback.
		Assert.Equal (3, request.parameters[0].intValue);
	}

	// The bag button of the InGame menu (hidden by interactability, as the scene has it), with its controller icon, and the Inventory menu.
	static ToggleInv MakeBag (out Menu inGame, out MenuButton invButton, out Menu inventory)
	{
		// Three boolean globals with ids 0..2. Later tests set IsInvDisabled through its id 0.
		KickStarter.variablesManager.vars.Add (new GVar (0) { label = "IsInvDisabled", type = VariableType.Boolean });
		KickStarter.variablesManager.vars.Add (new GVar (1) { label = "IsInvInvisible", type = VariableType.Boolean });
		KickStarter.variablesManager.vars.Add (new GVar (2) { label = "TutorialInvToggle", type = VariableType.Boolean });
		var scene = new GameObject ("SceneSettings").AddComponent<SceneSettings> ();
		scene.defaultSound = new GameObject ("DefaultSound").AddComponent<Sound> ();
		// Three separate sprites, so the tests can tell open, closed and disabled apart by
		// reference.
		Sprite open = Sprite.Create (new Texture2D (20, 20), new Rect (0f, 0f, 20f, 20f), Vector2.zero);
		Sprite closed = Sprite.Create (new Texture2D (20, 20), new Rect (0f, 0f, 20f, 20f), Vector2.zero);
		Sprite disabled = Sprite.Create (new Texture2D (20, 20), new Rect (0f, 0f, 20f, 20f), Vector2.zero);

		inventory = NewMenu ("Inventory", new GameObject ("InventoryCanvas", typeof (RectTransform)).AddComponent<Canvas> ());
		var canvas = new GameObject ("InGameCanvas", typeof (RectTransform)).AddComponent<Canvas> ();
		var bag = new GameObject ("InvButton", typeof (RectTransform));
		bag.transform.SetParent (canvas.transform);
		var image = bag.AddComponent<Image> ();
		image.sprite = closed;
		var button = bag.AddComponent<Button> ();
		button.targetGraphic = image;
		bag.AddComponent<CanvasGroup> ();
		var icon = new GameObject ("ButtonIcon", typeof (RectTransform));
		icon.transform.SetParent (bag.transform);
		icon.AddComponent<Image> ();
		var buttonIcon = icon.AddComponent<ControllerButtonIcon> ();
		buttonIcon.ButtonImages = ScriptableObject.CreateInstance<ControllerButtonImages> ();
		// The Xbox Y image reuses the open sprite; it only needs to be some sprite for the icon to
		// show.
		buttonIcon.ButtonImages.ControllerImages = new List<ButtonImages> { new ButtonImages { ControllerType = "Xbox", YButton = open } };
		buttonIcon.Button = ControllerButton.Y;
		var selected = new GameObject ("SelectedInv").AddComponent<SelectedInv> ();
		selected.Icon = new GameObject ("SelectedIcon").AddComponent<RawImage> ();
		invButton = ScriptableObject.CreateInstance<MenuButton> ();
		invButton.title = "InvButton";
		invButton.isClickable = true;
		invButton.uiSelectableHideStyle = UISelectableHideStyle.DisableInteractability;
		inGame = NewMenu ("InGame", canvas, invButton);
		inGame.TurnOn (false);
		Engine.Frame ();

		// The bag is inactive while ToggleInv is added and wired, so every field is set before it
		// is enabled.
		bag.SetActive (false);
		var toggle = bag.AddComponent<ToggleInv> ();
		toggle.thisButton = button;
		toggle.controllerButton = buttonIcon;
		toggle.selectedInventory = selected;
		toggle.sprBagOpen = open;
		toggle.sprBagClosed = closed;
		toggle.sprBagDisabled = disabled;
		toggle.m_BagOpenSound = AudioClip.Create ("BagOpen", 44100, 1, 44100, false);
		toggle.m_BagCloseSound = AudioClip.Create ("BagClose", 44100, 1, 44100, false);
		bag.SetActive (true);
		Engine.Frames (10);
		return toggle;
	}

	[Fact]
	public void J_InventoryBag ()
	{
		KickStarter.CreateGameEngine ();
		// One item in the inventory, so the bag is not empty. The controller test checks the empty
		// case.
		KickStarter.inventoryManager.items.Add (new InvItem (2, "Key"));
		KickStarter.runtimeInventory.Add (2);
		var toggle = MakeBag (out Menu inGame, out MenuButton invButton, out Menu inventory);
		var scene = KickStarter.sceneSettings;
		var button = toggle.thisButton;
		var image = button.image;
		var selected = toggle.selectedInventory;
		var icon = toggle.controllerButton.gameObject;
		Sprite open = toggle.sprBagOpen, closed = toggle.sprBagClosed, disabled = toggle.sprBagDisabled;

		// A click on the bag opens the inventory; another closes it.
		invButton.ProcessClick (inGame, 0, MouseState.SingleClick);
		Assert.True (inventory.IsOn ());
		Assert.Same (open, image.sprite);
		Assert.True (scene.defaultSound.IsPlayingClip (toggle.m_BagOpenSound));
		Assert.True (GlobalVariables.GetBooleanValue ("TutorialInvToggle"));
		invButton.ProcessClick (inGame, 0, MouseState.SingleClick);
		Assert.False (inventory.IsOn ());
		Assert.Same (closed, image.sprite);
		Assert.True (scene.defaultSound.IsPlayingClip (toggle.m_BagCloseSound));

		// A cutscene disables the bag after 0.1 s; back in gameplay the inventory the player left open reopens.
		invButton.ProcessClick (inGame, 0, MouseState.SingleClick);
		// Switching to a cutscene is expected to disable the bag and close the open inventory.
		KickStarter.stateHandler.gameState = GameState.Cutscene;
		Engine.Frames (10);
		Assert.Same (disabled, image.sprite);
		Assert.False (inventory.IsOn ());
		Assert.False (invButton.IsVisible);
		Assert.False (button.interactable);
		// A disabled bag is expected to fade to 0.5 alpha, against 0.7 in gameplay.
		Assert.Equal (0.5f, button.colors.normalColor.a);
		Assert.False (selected.IsEnabled);
		// The controller icon is hidden through its alpha rather than by deactivating it.
		Assert.Equal (0f, icon.GetComponent<Image> ().color.a);
		KickStarter.stateHandler.gameState = GameState.Normal;
		Engine.Frames (10);
		Assert.True (invButton.IsVisible);
		Assert.Same (open, image.sprite);
		Assert.True (inventory.IsOn ());
		Assert.Equal (0.7f, button.colors.normalColor.a);

		// IsInvDisabled keeps it disabled during gameplay, and the bag takes no clicks.
		GlobalVariables.SetBooleanValue (0, true);
		Engine.Frames (10);
		Assert.Same (disabled, image.sprite);
		Assert.False (inventory.IsOn ());
		invButton.ProcessClick (inGame, 0, MouseState.SingleClick);
		Assert.False (inventory.IsOn ());
	}

	[Fact]
	public void J_TextBottomPositioning ()
	{
		KickStarter.CreateGameEngine ();
		var canvas = new GameObject ("InventoryCanvas", typeof (RectTransform)).AddComponent<Canvas> ();
		var aligner = new GameObject ("Bag", typeof (RectTransform));
		aligner.transform.SetParent (canvas.transform);
		aligner.AddComponent<AutoAlignAspect> ();
		aligner.transform.localPosition = new Vector3 (0f, -150f, 0f);
		var inventory = NewMenu ("Inventory", canvas);
		var text = new GameObject ("TextBottom", typeof (RectTransform)).GetComponent<RectTransform> ();
		var host = new GameObject ("TextBottomPositioning");
		host.SetActive (false);
		var positioning = host.AddComponent<TextBottomPositioning> ();
		positioning.textTransform = text;
		host.SetActive (true);

		// 480 wide less 34 a side.
		Assert.Equal (-206f, text.offsetMin.x);
		Assert.Equal (206f, text.offsetMax.x);
		Engine.Frame ();
		// With no inventory open, the text sits at -100.
		Assert.Equal (-100f, text.localPosition.y);

		// Above the open inventory: 57 − 150, 12 higher with a controller, never above −32.
		inventory.TurnOn (false);
		Engine.Frame ();
		// 57 − 150 = −93.
		Assert.Equal (-93f, text.localPosition.y);
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		Engine.Frame ();
		// Adding 12 for a controller gives −81.
		Assert.Equal (-81f, text.localPosition.y);
		aligner.transform.localPosition = Vector3.zero;
		Engine.Frame ();
		// With the bag at 0 the sum would be 69, so it is capped at −32.
		Assert.Equal (-32f, text.localPosition.y);

		// On a phone the sides are 64 from the next aspect change on.
		Application.platform = RuntimePlatform.Android;
		// The screen change and a new camera rig bring about the aspect change that applies the
		// phone margins.
		Engine.SetScreen (1920, 1080);
		MakeCameras ();
		Engine.Frame ();
		// 240 − 64 gives ±176.
		Assert.Equal (-176f, text.offsetMin.x);
		Assert.Equal (176f, text.offsetMax.x);
	}

	[Fact]
	public void J_CharPortraitRemap ()
	{
		KickStarter.CreateGameEngine ();
		var andrea = new GameObject ("Andrea").AddComponent<NPC> ();
		string[] labels = { "Neutral", "Happy", "Cross", "Sad", "Tired", "Furious" };
		for (int i = 0; i < labels.Length; i++)
		{
			var expression = new Expression { ID = i, label = labels[i] };
			expression.portraitIcon.texture = new Texture2D (8, 8) { name = "Andrea_" + labels[i] };
			andrea.expressions.Add (expression);
		}
		andrea.portraitIcon.texture = andrea.expressions[0].portraitIcon.texture;
		var telvora = andrea.gameObject.AddComponent<TelvoraChar> ();
		telvora.PortraitVariationBase = 0;
		// The entries pair up: Cross (2) becomes Furious (5), and Happy (1) becomes Sad (3).
		telvora.PortraitVariations = new[] { 2, 5, 1, 3 };
		telvora.AltPortraitVariationBase = 0;
		// An empty alternate table leaves the first table's result as it is.
		telvora.AltPortraitVariations = new int[0];

		// Said through AC: the line shows the mapped expression.
		var talk = ScriptableObject.CreateInstance<ActionSpeechMultiple> ();
		talk.speaker[0] = andrea;
		talk.messageText[0] = "[expression:Cross]Stop!";
		var list = new GameObject ("Talk").AddComponent<Cutscene> ();
		list.actions.Add (talk);
		list.Interact ();
		// The last entry of speechList is the line just started, and its portrait is expected to
		// be Furious.
		Assert.Equal ("Andrea_Furious", KickStarter.dialog.speechList[^1].GetActivePortrait ().texture.name);

		// Only the first pair that changes the line applies.
		Assert.Equal ("[expression:Furious]No.[expression:Happy]", telvora.ProcessSpeech ("[expression:Cross]No.[expression:Happy]"));
		Assert.Equal ("[expression:Sad]Oh.", telvora.ProcessSpeech ("[expression:Happy]Oh."));

		// The alternate table runs on the first one's result.
		telvora.AltPortraitVariations = new[] { 5, 4 };
		// Cross becomes Furious in the first table, then Furious becomes Tired in the alternate
		// one.
		Assert.Equal ("[expression:Tired]Stop!", telvora.ProcessSpeech ("[expression:Cross]Stop!"));

		// Another portrait showing: no change.
		andrea.portraitIcon.texture = andrea.expressions[1].portraitIcon.texture;
		Assert.Equal ("[expression:Cross]Stop!", telvora.ProcessSpeech ("[expression:Cross]Stop!"));
	}

	[Fact]
	public void J_CharFootsteps ()
	{
		KickStarter.CreateGameEngine ();
		string folder = System.IO.Path.Combine (Application.streamingAssetsPath, "footsteps");
		System.IO.Directory.CreateDirectory (folder);
		// An empty file named grass1 in a footsteps folder under streaming assets, read through
		// the bundle loaded from that folder.
		System.IO.File.WriteAllBytes (System.IO.Path.Combine (folder, "grass1.wav"), new byte[0]);
		var grass = ScriptableObject.CreateInstance<FootstepSoundsData> ();
		grass.GroundType = GroundType.Grass;
		grass.SoundFilenames = new[] { "grass1" };
		var collection = ScriptableObject.CreateInstance<FootstepSoundsCollection> ();
		collection.FootstepSounds = new List<FootstepSoundsData> { grass };
		var settings = new GameObject ("FootstepSettings");
		settings.SetActive (false);
		var footstepSettings = settings.AddComponent<FootstepSettings> ();
		footstepSettings.FootstepSounds = collection;
		footstepSettings.DefaultGroundType = GroundType.Grass;
		footstepSettings.DefaultReverbPreset = AudioReverbPreset.Cave;
		settings.SetActive (true);
		var bundle = AssetBundle.LoadFromFile (folder);
		Footsteps.ReadFootsteps (collection, null, bundle);

		var gravel = new GameObject ("Gravel");
		gravel.AddComponent<BoxCollider2D> ();
		gravel.AddComponent<FootstepTrigger> ();
		var trigger = gravel.AddComponent<AC_Trigger> ();
		trigger.autoAddCharacters = true;
		// A second trigger without autoAddCharacters, to check that characters join only triggers
		// that add them.
		var manual = gravel.AddComponent<AC_Trigger> ();
		var kathy = new GameObject ("Kathy");
		kathy.SetActive (false);
		var npc = kathy.AddComponent<NPC> ();
		var feet = new GameObject ("Feet");
		feet.transform.SetParent (kathy.transform);
		var source = feet.AddComponent<AudioSource> ();
		var steps = feet.AddComponent<FootstepSounds> ();
		var reverb = feet.AddComponent<AudioReverbFilter> ();
		var telvora = kathy.AddComponent<TelvoraChar> ();
		kathy.SetActive (true);

		// Enabled: joins the triggers that add characters, once, and takes the scene's footsteps and reverb.
		Assert.Equal (new[] { kathy }, trigger.obsToDetect);
		Assert.Equal (new[] { false }, trigger.lastFrameWithins);
		Assert.Empty (manual.obsToDetect);
		Assert.Equal ("grass1", steps.footstepSounds[0].name);
		Assert.Equal (AudioReverbPreset.Cave, reverb.reverbPreset);
		// Another finished load must not add the character a second time.
		KickStarter.eventManager.Call_OnFinishLoading ();
		Assert.Single (trigger.obsToDetect);
		// Disabling the TelvoraChar removes the character from the trigger's object list and from
		// its per-frame list.
		telvora.enabled = false;
		Assert.Empty (trigger.obsToDetect);
		Assert.Empty (trigger.lastFrameWithins);
		telvora.enabled = true;
		steps.footstepSounds = new AudioClip[0];
		reverb.reverbPreset = AudioReverbPreset.Off;
		// Clearing the sounds and reverb and reading the footsteps again restores both from the
		// settings.
		Footsteps.ReadFootsteps (collection, null, bundle);
		Assert.Equal ("grass1", steps.footstepSounds[0].name);
		Assert.Equal (AudioReverbPreset.Cave, reverb.reverbPreset);

		// At a path's end a step plays unless the source is still early (< 0.25 s) in one.
		source.clip = AudioClip.Create ("Scuff", 44100, 1, 44100, false);
		source.Play ();
		// At 0.1 s the playing Scuff is still early, so it is kept when the short walk ends.
		source.time = 0.1f;
		npc.MoveToPoint (new Vector3 (0.001f, 0f, 0f));
		Assert.True (Engine.RunUntil (() => npc.charState == CharState.Idle, 60));
		Assert.Equal ("Scuff", source.clip.name);
		// At 0.4 s it is past 0.25 s, so the grass step replaces it.
		source.time = 0.4f;
		npc.MoveToPoint (Vector3.zero);
		Assert.True (Engine.RunUntil (() => npc.charState == CharState.Idle, 60));
		Assert.Equal ("grass1", source.clip.name);
	}

	static PolygonCollider2D Square (string name, float half)
	{
		var square = new GameObject (name).AddComponent<PolygonCollider2D> ();
		// A square with corners at ±half, so its side is twice half.
		square.points = new[] { new Vector2 (-half, -half), new Vector2 (half, -half), new Vector2 (half, half), new Vector2 (-half, half) };
		return square;
	}

	[Fact]
	public void J_VentStun ()
	{
		KickStarter.CreateGameEngine ();
		// Local variable 1 is the flag that the stun sets and clears.
		var hit = new GVar (1) { label = "AndreaHitByVent", type = VariableType.Boolean };
		var locals = new GameObject ("LocalVariables").AddComponent<LocalVariables> ();
		locals.localVars.AddRange (new[] { hit, new GVar (2) { label = "AndreaAttacking", type = VariableType.Boolean }, new GVar (3) { label = "IsKathyTurningValve", type = VariableType.Boolean } });
		var scene = new GameObject ("SceneSettings").AddComponent<SceneSettings> ();
		// A 20×20 walkable square around the origin.
		scene.navMesh = Square ("NavMesh", 10f).gameObject.AddComponent<NavigationMesh> ();

		var ventObject = new GameObject ("Vent");
		ventObject.SetActive (false);
		ventObject.AddComponent<BoxCollider2D> ();
		var enter = ventObject.AddComponent<AC_Trigger> ();
		var exit = ventObject.AddComponent<AC_Trigger> ();
		exit.triggerType = 2;
		var vent = ventObject.AddComponent<Vent> ();
		vent.PreSteamDuration = 0.5f;
		vent.FullSteamDuration = 0.5f;
		vent.PreSteam = new GameObject ("PreSteam").AddComponent<ParticleSystem> ();
		vent.FullSteam = new GameObject ("FullSteam").AddComponent<Animator> ();
		// A 1×1 hole that the vent is expected to open in the walkable area.
		vent.NavMeshHole = Square ("Hole", 0.5f);
		vent.PreSteamAudio = new GameObject ("PreSteamAudio").AddComponent<Sound> ();
		vent.FullSteamAudio = new GameObject ("FullSteamAudio").AddComponent<Sound> ();
		ventObject.SetActive (true);

		var andrea = new GameObject ("Andrea");
		andrea.SetActive (false);
		andrea.transform.position = new Vector3 (3f, 0.3f, 0f);
		var npc = andrea.AddComponent<NPC> ();
		var body = new GameObject ("Body").transform;
		body.SetParent (andrea.transform, false);
		var stunnable = andrea.AddComponent<StunnableCharacter> ();
		stunnable.IsBeingHitVariableName = "AndreaHitByVent";
		stunnable.IsAndreaAttackingVariableName = "AndreaAttacking";
		// The character has to stay stunned for at least 1.5 s, which is longer than the 0.5 s of
		// full steam.
		stunnable.MinimumStunTime = 1.5f;
		var stunList = new GameObject ("Stunned").AddComponent<Cutscene> ();
		var stunStep = ScriptableObject.CreateInstance<Count> ();
		stunList.actions.Add (stunStep);
		stunnable.HitByActiveVent = new GameObject ("HitByVent").AddComponent<CallAL> ();
		stunnable.HitByActiveVent.SceneALToRun = stunList;
		andrea.AddComponent<AndreaVentDelay> ();
		andrea.SetActive (true);
		enter.detects = exit.detects = TriggerDetects.SetObject;
		enter.obsToDetect.Add (andrea);
		exit.obsToDetect.Add (andrea);
		Engine.Frame ();

		// A hole opening reroutes her walk around it.
		npc.MoveToPoint (new Vector3 (3f, 2f, 0f));
		Assert.False (npc.IsPathfinding ());
		vent.Activate ();
		Assert.True (npc.IsPathfinding ());
		npc.Halt ();

		// Over the vent before full steam: tracked, not hit.
		andrea.transform.position = new Vector3 (0.1f, 0.3f, 0f);
		Engine.Frame ();
		Assert.True (stunnable.IsOverVent (vent));
		Assert.False (hit.BooleanValue);
		// The test waits up to 40 frames for full steam to start, then one more frame for the hit
		// to register.
		Assert.True (Engine.RunUntil (() => vent.IsShootingFullSteam, 40));
		Engine.Frame ();
		Assert.True (hit.BooleanValue);
		Assert.Equal (1, stunStep.Runs);
		// The body is expected at the character's pixel-snapped position with z 0.
		Assert.Equal (Utility.SnapToPixels (andrea.transform.position).WithZ (0f), body.position);

		// The steam holds past its 0.5 s while she stands stunned for less than 1.5 s, then stops and so does the stun.
		Engine.Frames (60);
		Assert.True (vent.IsShootingFullSteam);
		Assert.True (Engine.RunUntil (() => !vent.IsShootingFullSteam, 40));
		Engine.Frame ();
		Assert.False (hit.BooleanValue);

		// Moved off the vent, the character is no longer tracked over it.
		andrea.transform.position = new Vector3 (3f, 0.3f, 0f);
		Engine.Frame ();
		Assert.False (stunnable.IsOverVent (vent));
	}

	// A 100-high scroll view over 300-high content.
	static CustomScrollRect Scroll (string name)
	{
		var scroll = new GameObject (name, typeof (RectTransform)).AddComponent<CustomScrollRect> ();
		scroll.GetComponent<RectTransform> ().sizeDelta = new Vector2 (100f, 100f);
		var content = new GameObject ("Content", typeof (RectTransform)).GetComponent<RectTransform> ();
		content.SetParent (scroll.transform, false);
		// The content is 200 taller than the view, so the normalised positions cover a 200 px
		// range.
		content.sizeDelta = new Vector2 (100f, 300f);
		scroll.content = content;
		return scroll;
	}

	[Fact]
	public void J_SearchResults ()
	{
		KickStarter.CreateGameEngine ();
		var results = ScriptableObject.CreateInstance<MenuSlotCollection> ();
		results.title = "SearchResults";
		results.isClickable = true;
		results.numSlots = 3;
		results.uiSlots = new UISlot[3];
		var infos = new GameObject ("Infos").AddComponent<TranslationTexts> ();
		var lines = new SearchLineInfo[3];
		var backgrounds = new Image[3];
		for (int i = 0; i < 3; i++)
		{
			var line = new GameObject ("Result" + i, typeof (RectTransform));
			line.SetActive (false);
			var styling = line.AddComponent<SelectionStyling> ();
			styling.button = line.AddComponent<Button> ();
			var colors = styling.button.colors;
			colors.normalColor = Color.white;
			// The button's selected colour is green, and its background's selected colour is blue.
			colors.selectedColor = new Color (0f, 1f, 0f, 1f);
			styling.button.colors = colors;
			styling.background = backgrounds[i] = new GameObject ("Background").AddComponent<Image> ();
			backgrounds[i].color = new Color (0f, 0f, 0f, 0f);
			styling.selectedBackgroundColor = new Color (0f, 0f, 1f, 1f);
			lines[i] = line.AddComponent<SearchLineInfo> ();
			lines[i].Text = new GameObject ("Title").AddComponent<Text> ();
			results.uiSlots[i] = new UISlot { uiButton = styling.button };
			line.SetActive (true);
			string key = "Result" + i;
			// The translated texts are keyed Result0..2, with line ids 40 + i, so slot 2 maps to
			// 42.
			infos.Translated.Add (new TranslatedText { OptionalKey = key, Text = "About " + key, LineID = 40 + i });
			lines[i].SetLineInfo (new TranslatedText { OptionalKey = key, Text = "Title " + i });
		}
		var info = ScriptableObject.CreateInstance<MenuLabel> ();
		info.title = "SearchInfo";
		var menu = NewMenu ("LibraryComputer", null, info, results);
		var variables = new GameObject ("ComputerVariables").AddComponent<Variables> ();
		variables.vars.Add (new GVar (2) { label = "SelectedResult", type = VariableType.Integer });
		Record picked = RecordingList ("Picked", out Cutscene pickedList, ParameterType.String);
		var selection = new GameObject ("Selection");
		selection.SetActive (false);
		var selecting = selection.AddComponent<SearchResultSelection> ();
		selecting.ResultTexts = infos;
		selecting.Variables = variables;
		selecting.ResultsScrollRect = Scroll ("ResultsScroll");
		selecting.InfoScrollRect = Scroll ("InfoScroll");
		selecting.InfoScrollRect.verticalNormalizedPosition = 0.3f;
		selecting.ResultSelected = selection.AddComponent<CallAL> ();
		selecting.ResultSelected.SceneALToRun = pickedList;
		selection.SetActive (true);
		Engine.Frame ();

		// Clicking slot 2 is expected to style it, show its translated text, scroll the info view
		// to the top (1), store 2 and run the list with the key.
		results.ProcessClick (menu, 2, MouseState.SingleClick);
		Engine.Frame ();
		Assert.Equal (new Color (0f, 0f, 1f, 1f), backgrounds[2].color);
		Assert.Equal (new Color (0f, 1f, 0f, 1f), results.uiSlots[2].uiButton.colors.normalColor);
		Assert.Equal (new Color (0f, 0f, 0f, 0f), backgrounds[0].color);
		Assert.Equal ("About Result2", info.label);
		Assert.Equal (42, info.lineID);
		Assert.False (info.IgnoreTranslation);
		Assert.Equal (1f, selecting.InfoScrollRect.verticalNormalizedPosition, 4);
		Assert.Equal (2, variables.GetVariable ("SelectedResult").IntegerValue);
		Assert.Equal ("Result2", picked.Runs[0]);

		// Another slot takes the styling over; a reset clears it all.
		results.ProcessClick (menu, 0, MouseState.SingleClick);
		Assert.Equal (new Color (0f, 0f, 0f, 0f), backgrounds[2].color);
		Assert.Equal (Color.white, results.uiSlots[2].uiButton.colors.normalColor);
		Assert.Equal (new Color (0f, 0f, 1f, 1f), backgrounds[0].color);
		selecting.ResetSelection ();
		Assert.Equal (new Color (0f, 0f, 0f, 0f), backgrounds[0].color);
		Assert.Equal (-1, variables.GetVariable ("SelectedResult").IntegerValue);
		// A reset leaves a single space with translation ignored, rather than an empty label.
		Assert.Equal (" ", info.label);
		Assert.True (info.IgnoreTranslation);

		// A saved selection comes back, scrolled to its place among the shown results.
		variables.GetVariable ("SelectedResult").SetValue (1, SetVarMethod.SetValue);
		selecting.LoadSavedSearch ();
		Assert.Equal (new Color (0f, 0f, 1f, 1f), backgrounds[1].color);
		// The middle of the three results expects the scroll position 0.5.
		Assert.Equal (0.5f, selecting.ResultsScrollRect.verticalNormalizedPosition, 4);
	}

	[Fact]
	public void J_WriteTextAnimation_ShorterTextChangesAtTheEnd ()
	{
		KickStarter.CreateGameEngine ();
		var writer = MakeNoteWriter ("Buy milk today", "Milk", out MenuButton note, out RectTransform mask, out Text label);
		Engine.Frame ();

		// 14 characters down to 4: the mask shrinks over 100 px × 0.025 s, the old label kept until then.
		writer.Reset ();
		writer.Run ();
		Assert.Equal ("Buy milk today", note.label);
		// The old 14 characters × 10 px give 140.
		Assert.Equal (140f, mask.sizeDelta.x, 1);
		Engine.Frames (20, 0.05f);
		writer.Run ();
		// 20 frames of 0.05 s add up to 1 s. At 0.025 s a pixel that is 40 px, so the mask is at
		// 100. The whole 100 px shrink would take 2.5 s, so the writing is not finished.
		Assert.Equal (100f, mask.sizeDelta.x, 1);
		Assert.False (writer.IsFinished ());

		// Skipping ends it at once.
		writer.Skip ();
		Assert.Equal ("Milk", note.label);
		Assert.Equal (12, note.lineID);
		Assert.Equal ("Milk", label.text);
		Assert.Equal (200f, mask.sizeDelta.x);
	}

	[Fact]
	public void J_InventoryBag_ControllerButtonAndHeldItem ()
	{
		KickStarter.CreateGameEngine ();
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		var down = new HashSet<string> ();
		KickStarter.playerInput.InputGetButtonDownDelegate = name => down.Contains (name);
		var toggle = MakeBag (out Menu inGame, out MenuButton invButton, out Menu inventory);
		// The Inventory button is held down for one frame and released for the next, so each call
		// counts as exactly one press.
		void Press () { down.Add ("Inventory"); Engine.Frame (); down.Clear (); Engine.Frame (); }

		// The Inventory button does nothing while the bag is empty.
		Press ();
		Assert.False (inventory.IsOn ());
		var key = new InvItem (2, "Key") { tex = new Texture2D (8, 8) };
		KickStarter.inventoryManager.items.Add (key);
		KickStarter.runtimeInventory.Add (2);
		// With a controller, an open inventory stops the player walking until it closes.
		Press ();
		Assert.True (inventory.IsOn ());
		Assert.False (KickStarter.stateHandler.GetMovementSystem ());
		Press ();
		Assert.False (inventory.IsOn ());
		Assert.True (KickStarter.stateHandler.GetMovementSystem ());

		// A held item shows beside the bag; dropping it closes the bag again.
		KickStarter.runtimeInventory.SelectItem (KickStarter.runtimeInventory.GetItem (2));
		Assert.Same (toggle.sprBagOpen, toggle.thisButton.image.sprite);
		Assert.True (toggle.selectedInventory.Icon.gameObject.activeSelf);
		Assert.Same (key.tex, toggle.selectedInventory.Icon.texture);
		KickStarter.runtimeInventory.SetNull ();
		Assert.Same (toggle.sprBagClosed, toggle.thisButton.image.sprite);
		Assert.False (toggle.selectedInventory.Icon.gameObject.activeSelf);
	}
}
