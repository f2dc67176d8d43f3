// Jobs of ../shared/jobs/part2.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AC;
using DrariRel;
using PowerTools;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Xunit;

/// <summary>
/// Exercises game components one at a time inside the engine harness the class inherits. Each test
/// builds GameObjects and components, sets their fields, advances simulated frames with
/// Engine.Frame or Engine.Frames, and then checks the resulting positions, texts, flags, materials
/// or run counts. Components whose setup must happen before their enable callbacks are configured
/// on inactive objects and activated afterwards. Tests that touch Adventure Creator's managers call
/// KickStarter.CreateGameEngine first. The WithList helper connects any CallAL-derived component to
/// a one-step Cutscene whose Count step records how often the list ran, and most event tests assert
/// on that count.
/// </summary>
public class Part2Tests : EngineTest
{
	[Fact]
	public void J_CliffLight ()
	{
		// The midpoint sits at the origin, the back edge 2 units above it and the front edge 4
		// below it. An input of 1 is therefore half of the back span and -2 is half of the front
		// span, and the strength of 2 doubles the curve value at each point.
		var light = new GameObject ("Light").AddComponent<CliffLight> ();
		light.midpoint = new GameObject ("Mid").transform;
		light.backEdge = new GameObject ("Back").transform;
		light.backEdge.position = new Vector3 (0f, 2f, 0f);
		light.frontEdge = new GameObject ("Front").transform;
		light.frontEdge.position = new Vector3 (0f, -4f, 0f);
		light.diffuseLightStrength = 2f;

		// Creating the enabled component registers it in the static Lights collection.
		Assert.Contains (light, CliffLight.Lights);
		// Behind the midpoint, half-way to the back edge: the flat-tangent curve gives 0.15625 at -0.5.
		Assert.Equal (0.3125f, light.GetDiffuseLightStrength (1f), 3);
		// In front, half-way to the front edge: 0.84375 at 0.5.
		Assert.Equal (1.6875f, light.GetDiffuseLightStrength (-2f), 3);
		// Past the back edge the position clamps to -1.
		Assert.Equal (0f, light.GetDiffuseLightStrength (10f), 3);

		// Deactivating the object, without destroying it, is enough to take the light out of the
		// collection.
		light.gameObject.SetActive (false);
		Assert.DoesNotContain (light, CliffLight.Lights);
	}

	[Fact]
	public void J_CountdownTimer ()
	{
		var timer = new GameObject ("Timer").AddComponent<CountdownTimer> ();
		// Start and stop times are strings in hours:minutes:seconds, and the clock counts down
		// from the first toward the second.
		timer.StartTime = "10:00:00";
		timer.StopTime = "09:00:00";
		// A frame runs before the private field is rewound, so any per-frame update the timer
		// makes has already happened.
		Engine.Frame ();
		// The private timeLastFrame field is found by reflection so the test can set the time of
		// the previous update directly instead of waiting in real time.
		FieldInfo lastFrame = typeof (CountdownTimer).GetField ("timeLastFrame", BindingFlags.Instance | BindingFlags.NonPublic);

		// The clock runs down by the real time since the last update: 2.5 s.
		lastFrame.SetValue (timer, DateTime.Now.AddSeconds (-2.5));
		// 10:00:00 minus 2.5 seconds is 09:59:57.5, and the half second is dropped from the
		// seconds text, which gives 57.
		TimerData data = timer.UpdateTime ();
		Assert.Equal (("09", "59", "57"), (data.Hours, data.Minutes, data.Seconds));
		// Two hours on, it stops at the stop time.
		lastFrame.SetValue (timer, DateTime.Now.AddHours (-2));
		// Two more hours would take the clock to about 07:59:57, which is past the stop time, so
		// 09:00:00 is held.
		data = timer.UpdateTime ();
		Assert.Equal (("09", "00", "00"), (data.Hours, data.Minutes, data.Seconds));
	}

	[Fact]
	public void J_ControllerType ()
	{
		// With no joystick connected, the platform is reported as Xbox.
		Assert.Equal ("Xbox", ControllerMappings.GetPlatform ());

		// A joystick with this name and identifier is recognised as a DualShock 4.
		Engine.ConnectJoystick ("Wireless Controller", new Guid ("cd9718bf-a87a-44bc-8716-60a0def28a9f"));
		Assert.Equal (ControllerMappings.Controller.DualShock4, ControllerMappings.GetController ());

		var layout = new GameObject ("Layout");
		// The layout object stays inactive while its fields are set, so its enable logic runs only
		// on activation, when all six layouts are assigned.
		layout.SetActive (false);
		var controls = layout.AddComponent<ControlsLayout> ();
		controls.X360Layout = new GameObject ("X360");
		controls.XOneLayout = new GameObject ("XOne");
		controls.PS4Layout = new GameObject ("PS4");
		controls.PS5Layout = new GameObject ("PS5");
		controls.SwitchJoyLayout = new GameObject ("SwitchJoy");
		controls.SwitchProLayout = new GameObject ("SwitchPro");
		// The PS4 layout starts hidden, so the assertions show that activation turns on the layout
		// of the connected controller and turns off the Xbox One layout.
		controls.PS4Layout.SetActive (false);
		layout.SetActive (true);
		Assert.True (controls.PS4Layout.activeSelf);
		Assert.False (controls.XOneLayout.activeSelf);

		// Mouse input switches the detected controller back to XboxOne.
		Engine.SetAction ("Interact", true, ControllerType.Mouse);
		Assert.Equal (ControllerMappings.Controller.XboxOne, ControllerMappings.GetController ());
	}

	[Fact]
	public void J_Cameras ()
	{
		// The captured log collects the messages written from here on, as "Level: text" strings.
		var log = CaptureLog ();
		Assert.Null (Cameras.GetCamRender ());
		Assert.Null (Cameras.GetCamScroll ());
		// Both lookups fail but only one error is logged, for the render camera; the scroll camera
		// lookup logs nothing.
		Assert.Equal (new[] { "Error: ERROR: Failed to find CamRender! Make sure the default camera prefab is correctly set up in scene." }, log);

		// A camera on an object named CamMain is found as the main camera.
		var first = new GameObject ("CamMain").AddComponent<Camera> ();
		Assert.Same (first, Cameras.GetCamMain ());
		// After the object is renamed, the same camera is still returned, because the result of
		// the first lookup is kept and reused.
		first.name = "Renamed";
		Assert.Same (first, Cameras.GetCamMain ());

		// Once the cached camera is destroyed it is looked up again.
		var second = new GameObject ("CamMain").AddComponent<Camera> ();
		// Unity destroys objects at the end of the frame, so a frame must run before the kept
		// reference counts as gone and the second camera is found.
		UnityEngine.Object.Destroy (first.gameObject);
		Engine.Frame ();
		Assert.Same (second, Cameras.GetCamMain ());
	}

	[Fact]
	public void J_ChainSwing ()
	{
		var go = new GameObject ("Chain");
		go.transform.position = new Vector3 (2f, 3f, 0f);
		var renderer = go.AddComponent<SpriteRenderer> ();
		// The sprite is 8 by 64 pixels, and its height shows up in the material's _Height.
		renderer.sprite = MakeSprite ("Chain", 8, 64);
		var swing = go.AddComponent<ChainSwing> ();
		swing.Strength = 2f;
		swing.Frequency = 3f;
		swing.TimeOffset = 0.5f;
		// The component writes its values into the renderer's material during these frames.
		Engine.Frames (10);

		Material material = renderer.material;
		// The expected wind is Strength times the sine of Time.time times Frequency plus 2.5, with
		// Strength 2 and Frequency 3 as set above.
		Assert.Equal (2f * Mathf.Sin (Time.time * 3f + 2.5f), material.GetFloat ("_Wind"), 4);
		// The origin is the object's world position, with w left at 0.
		Assert.Equal (new Vector4 (2f, 3f, 0f, 0f), material.GetVector ("_Origin"));
		// 0.64 is the 64-pixel sprite height divided by 100.
		Assert.Equal (0.64f, material.GetFloat ("_Height"), 4);
	}

	[Fact]
	public void J_SpriteScaleLevels ()
	{
		var levels = ScriptableObject.CreateInstance<CharacterSpriteScalingLevels> ();
		var walk = MakeSprite ("KathyWalk01");
		// Levels are registered per sprite, here 0.6, 0.8 and 1 for the walk sprite only.
		levels.SetScalingLevels (walk, new List<float> { 0.6f, 0.8f, 1f });

		// 0.85 is 0.05 from 0.8 and 0.15 from 1, so 0.8 wins. 0.95 is 0.05 from 1 and 0.15 from
		// 0.8, so 1 wins.
		Assert.Equal (0.8f, levels.GetClosestLevel (walk, 0.85f));
		Assert.Equal (1f, levels.GetClosestLevel (walk, 0.95f));
		// Below the lowest level, and for a sprite without levels, the scale is kept.
		Assert.Equal (0.5f, levels.GetClosestLevel (walk, 0.5f));
		// A sprite that was never passed to SetScalingLevels gets the requested scale back
		// unchanged.
		Assert.Equal (0.85f, levels.GetClosestLevel (MakeSprite ("KathyRun01"), 0.85f));
	}

	[Fact]
	public void J_CopyFollow ()
	{
		var target = new GameObject ("Target").transform;
		target.position = new Vector3 (5f, 2f, 0f);
		var follower = new GameObject ("Follower");
		follower.transform.position = new Vector3 (1f, 1f, 1f);
		var copy = follower.AddComponent<CopyPosition> ();
		copy.target = target;
		// offsetLocalPosition adds the follower's starting local position to the target's
		// position.
		copy.offsetLocalPosition = true;
		// X is left out of the copy, so the follower keeps its own x.
		copy.copySettings = new CopySettings { X = false };

		var nodes = new GameObject ("Body").AddComponent<SpriteAnimNodes> ();
		nodes.transform.position = new Vector3 (10f, 0f, 0f);
		// Node 3 of the body is set to (50, 100), and the hand copies it with Z left out.
		Engine.SetSpriteAnimNode (nodes, 3, new Vector2 (50f, 100f));
		var hand = new GameObject ("Hand").AddComponent<CopyAnimNode> ();
		hand.transform.position = new Vector3 (0f, 0f, 4f);
		hand.Target = nodes;
		hand.NodeIndex = 3;
		hand.CopySettings = new CopySettings { Z = false };
		// One frame lets both copy components run.
		Engine.Frame ();

		// The local position of Start, (1,1,1), is added to the target's; X stays.
		Assert.Equal (new Vector3 (1f, 3f, 1f), follower.transform.position);
		// With the body at x 10, the node lands at (10.5, 1), so the node's (50, 100) counts as
		// (0.5, 1) in world units. The z value stays at the hand's own 4.
		Assert.Equal (new Vector3 (10.5f, 1f, 4f), hand.transform.position);

		// NUM_NODES is one past the last valid node index, so the hand stays where it is instead
		// of moving.
		hand.NodeIndex = SpriteAnimNodes.NUM_NODES;
		hand.transform.position = Vector3.zero;
		Engine.Frame ();
		Assert.Equal (Vector3.zero, hand.transform.position);
	}

	[Fact]
	public void J_CopyFollow_SpritesTextStateAndSize ()
	{
		var source = new GameObject ("Source").AddComponent<SpriteRenderer> ();
		source.sprite = MakeSprite ("Lamp");
		// The source renderer is disabled so that the copied enabled state can be seen as false.
		source.enabled = false;
		var shadow = new GameObject ("Shadow");
		var shadowRenderer = shadow.AddComponent<SpriteRenderer> ();
		// CopySprite puts the sprite of OtherImage onto this object's SpriteRenderer.
		shadow.AddComponent<CopySprite> ().OtherImage = source;
		var state = shadow.AddComponent<CopyEnabledState> ();
		state.copyFrom = source;
		// The enabled state of the source renderer is copied onto an Animator on the shadow
		// object.
		state.copyTo = shadow.AddComponent<Animator> ();

		var icon = new GameObject ("Icon").AddComponent<Image> ();
		icon.sprite = MakeSprite ("Key");
		var iconCopy = new GameObject ("IconCopy");
		var iconCopyImage = iconCopy.AddComponent<Image> ();
		// CopyImageReference gives this Image the icon's sprite.
		iconCopy.AddComponent<CopyImageReference> ().otherImage = icon;

		var label = new GameObject ("Label").AddComponent<Text> ();
		label.text = "Hello";
		// The Echo object carries a Text that receives the label's text, as asserted below.
		var echo = new GameObject ("Echo").AddComponent<CopyText> ();
		echo.target = label;

		var parent = new GameObject ("Panel", typeof (RectTransform)).GetComponent<RectTransform> ();
		// A full-size panel: stretched anchors, its size from the root's.
		var root = new GameObject ("Root", typeof (RectTransform)).GetComponent<RectTransform> ();
		root.sizeDelta = new Vector2 (400f, 200f);
		parent.SetParent (root);
		parent.anchorMin = Vector2.zero;
		parent.anchorMax = Vector2.one;
		// With anchors at 0 and 1, the panel's size is the root's size plus sizeDelta: 400 - 100 =
		// 300 wide and 200 + 0 = 200 high.
		parent.sizeDelta = new Vector2 (-100f, 0f);
		var background = new GameObject ("Background", typeof (RectTransform));
		background.transform.SetParent (parent);
		background.GetComponent<RectTransform> ().sizeDelta = new Vector2 (10f, 20f);
		// Only the width is copied, so the background becomes 300 wide and keeps its height of 20.
		background.AddComponent<CopyParentSize> ().CopyWidth = true;
		var fill = new GameObject ("Fill", typeof (RectTransform));
		fill.transform.SetParent (parent);
		var element = fill.AddComponent<LayoutElement> ();
		// Only the height is copied, and because Fill has a LayoutElement, the 200 goes into
		// preferredHeight rather than the rect.
		fill.AddComponent<CopyParentSize> ().CopyHeight = true;
		Engine.Frame ();

		Assert.Same (source.sprite, shadowRenderer.sprite);
		Assert.False (state.copyTo.enabled);
		Assert.Same (icon.sprite, iconCopyImage.sprite);
		Assert.Equal ("Hello", echo.GetComponent<Text> ().text);
		Assert.Equal (new Vector2 (300f, 20f), background.GetComponent<RectTransform> ().sizeDelta);
		// With a layout element the size goes to its preferred size instead.
		Assert.Equal (200f, element.preferredHeight);
		// preferredWidth stays at -1, the LayoutElement value for unset.
		Assert.Equal (-1f, element.preferredWidth);
	}

	[Fact]
	public void J_DebugReload ()
	{
		// Files are looked for in a RuntimeLoad folder under the working directory, and the
		// finally block removes it whatever the outcome.
		string folder = Path.Combine (Directory.GetCurrentDirectory (), "RuntimeLoad");
		Directory.CreateDirectory (folder);
		try
		{
			// A PNG header of a 32x64 image.
			var png = new byte[24];
			new byte[] { 0x89, (byte) 'P', (byte) 'N', (byte) 'G' }.CopyTo (png, 0);
			// In the PNG format the IHDR width fills bytes 16 to 19 and the height bytes 20 to 23,
			// big-endian, so these low bytes set 32 and 64.
			png[19] = 32;
			png[23] = 64;
			File.WriteAllBytes (Path.Combine (folder, "Door.png"), png);

			var door = new GameObject ("Door").AddComponent<SpriteRenderer> ();
			// The sprite in the scene has the same 32 by 64 size as the file on disk.
			var original = MakeSprite ("Door", 32, 64, 0f);
			door.sprite = original;
			var window = new GameObject ("Window").AddComponent<SpriteRenderer> ();
			// No Window file exists on disk, so this sprite cannot be reloaded.
			window.sprite = MakeSprite ("Window");
			var log = CaptureLog ();

			// ReloadFromDisk swaps in sprites loaded from the folder and names both the sprite and
			// its texture with a " (Disk)" suffix.
			new GameObject ("Debug").AddComponent<DebugFileReload> ().ReloadFromDisk ();
			// The window's DebugTextureReload must not add a DebugFileReload to that object, and
			// the failed reload of the window must be logged exactly once.
			window.gameObject.AddComponent<DebugTextureReload> ();
			Engine.Frames (3);

			Assert.Equal ("Door (Disk)", door.sprite.name);
			Assert.Equal ("Door (Disk)", door.sprite.texture.name);
			// The pivot, in pixels, is (16, 0): half of the 32-pixel width, on the bottom edge.
			Assert.Equal (new Vector2 (16f, 0f), door.sprite.pivot);
			Assert.Null (window.GetComponent<DebugFileReload> ());
			Assert.Single (log, l => l.StartsWith ("Log: Unable to reload Window at "));

			// Putting the original sprite back gets the loaded copy again.
			var reloaded = door.sprite;
			door.sprite = original;
			Engine.Frame ();
			// The same loaded instance comes back, so loaded sprites are kept and reused instead
			// of being read again.
			Assert.Same (reloaded, door.sprite);
		}
		finally
		{
			// The recursive delete removes the written file along with the folder.
			Directory.Delete (folder, true);
		}
	}

	[Fact]
	public void J_DotsProgress ()
	{
		var left = new GameObject ("Title", typeof (RectTransform)).GetComponent<RectTransform> ();
		left.localPosition = new Vector3 (10f, 5f, 0f);
		// The title sits at x 10 and is 200 wide with the default centre pivot, so its right edge
		// is at 10 + 100 = 110.
		left.sizeDelta = new Vector2 (200f, 30f);
		var text = new GameObject ("Dots").AddComponent<Text> ();
		// The object is deactivated while DotsProgress is added, so the component's enable logic
		// runs only after TextToTheLeft is set.
		text.gameObject.SetActive (false);
		var dots = text.gameObject.AddComponent<DotsProgress> ();
		dots.TextToTheLeft = left;
		text.gameObject.SetActive (true);
		// On enable, the dots move to the title's right edge at the same height.
		Assert.Equal (new Vector3 (110f, 5f, 0f), text.rectTransform.localPosition);

		dots.StartProgress ();
		// Starting shows one dot at once.
		Assert.Equal (".", text.text);
		// Every 0.6 seconds another dot is added, and after three dots the text wraps back to one.
		Engine.Frames (3, 0.2f);
		Assert.Equal ("..", text.text);
		Engine.Frames (3, 0.2f);
		Assert.Equal ("...", text.text);
		Engine.Frames (3, 0.2f);
		Assert.Equal (".", text.text);

		dots.StopProgress ();
		Engine.Frames (4, 0.15f);
		// After stopping, 0.6 seconds of frames leave the text empty.
		Assert.Equal ("", text.text);
	}

	[Fact]
	public void J_DotsProgress_RealtimeRunsWhilePaused ()
	{
		var text = new GameObject ("Dots").AddComponent<Text> ();
		text.gameObject.SetActive (false);
		var dots = text.gameObject.AddComponent<DotsProgress> ();
		dots.TextToTheLeft = new GameObject ("Title", typeof (RectTransform)).GetComponent<RectTransform> ();
		text.gameObject.SetActive (true);
		// With a time scale of 0, scaled time stands still.
		Time.timeScale = 0f;

		dots.StartProgress ();
		Engine.Frames (4, 0.15f);
		// 0.6 seconds of frames pass, but the dots stay at one because they follow scaled time.
		Assert.Equal (".", text.text);

		dots.RunRealtime = true;
		// StartProgress is called again after RunRealtime is set, and the dots then advance with
		// real time despite the pause.
		dots.StartProgress ();
		Engine.Frames (4, 0.15f);
		Assert.Equal ("..", text.text);
	}

	[Fact]
	public void J_EvenSpacing ()
	{
		var group = new GameObject ("Tabs").AddComponent<EvenlySpaceChildrenGroup> ();
		group.GetComponent<RectTransform> ().sizeDelta = new Vector2 (500f, 30f);
		foreach (float width in new[] { 40f, 60f })
		{
			var child = new GameObject ("Tab", typeof (RectTransform));
			child.transform.SetParent (group.transform);
			var element = child.AddComponent<LayoutElement> ();
			element.preferredWidth = width;
			// The children's preferred sizes are 40 by 60 and 60 by 40.
			element.preferredHeight = 100f - width;
		}
		Engine.Frame ();
		// Horizontal spacing uses the largest preferred width, 60, and the group's full height,
		// 30.
		Assert.Equal (new Vector2 (60f, 30f), group.cellSize);

		group.SpaceDirection = EvenlySpaceChildrenGroup.SpacingAxis.Vertical;
		Engine.Frame ();
		// Vertical spacing uses the group's width, 500, and the largest preferred height, 60.
		Assert.Equal (new Vector2 (500f, 60f), group.cellSize);
	}

	// A scene list with one counting step and an integer parameter 0, run by the given CallAL.
	static T WithList<T> (T call, out Count step) where T : CallAL
	{
		// The Cutscene is named after the CallAL's object with "List" added, so each call gets its
		// own list.
		var list = new GameObject (call.name + "List").AddComponent<Cutscene> ();
		// Count records through its Runs property how many times the list has run.
		step = ScriptableObject.CreateInstance<Count> ();
		list.actions.Add (step);
		list.useParameters = true;
		// The list turns on parameters and declares one integer parameter with ID 0.
		list.parameters.Add (new ActionParameter (0) { parameterType = ParameterType.Integer });
		call.SceneALToRun = list;
		// The same component is returned, so creating it and wiring it fit in one expression.
		return call;
	}

	[Fact]
	public void J_CallALEvents ()
	{
		KickStarter.CreateGameEngine ();
		var kathy = new GameObject ("Kathy").AddComponent<NPC> ();
		var andrea = new GameObject ("Andrea").AddComponent<NPC> ();
		// No character is set on the start-speech listener, so it runs for any speaker.
		var onAny = WithList (AddInactive<CallALOnStartSpeech> ("AnyStart"), out Count anyStart);
		var onKathy = WithList (AddInactive<CallALOnStopSpeech> ("KathyStop"), out Count kathyStop);
		onKathy.CharToRunFor = kathy;
		onAny.gameObject.SetActive (true);
		onKathy.gameObject.SetActive (true);

		KickStarter.dialog.StartDialog (andrea, "Hello");
		KickStarter.dialog.StartDialog (kathy, "Hi");
		// Andrea and Kathy each start a line, so the start listener runs twice. Only Kathy's stop
		// counts, so the stop listener runs once.
		KickStarter.dialog.KillDialog (true, true);
		Assert.Equal (2, anyStart.Runs);
		Assert.Equal (1, kathyStop.Runs);

		var doubleClick = WithList (new GameObject ("Icon").AddComponent<CallALOnUnityDoubleClick> (), out Count clicked);
		// A single click does nothing; only a click count of 2 runs the list.
		doubleClick.OnPointerClick (new PointerEventData (EventSystem.current) { clickCount = 1 });
		doubleClick.OnPointerClick (new PointerEventData (EventSystem.current) { clickCount = 2 });
		Assert.Equal (1, clicked.Runs);

		// A watched variable counts only once the scene has started.
		var variables = new GameObject ("Computer").AddComponent<Variables> ();
		var power = new GVar (1) { label = "Power" };
		// Two variables exist, but the watcher names only Power.
		variables.vars.AddRange (new[] { power, new GVar (2) { label = "Fan" } });
		var watch = WithList (AddInactive<CallALOnVariableChanged> ("Watch"), out Count changed);
		watch.Variables = variables;
		watch.VariableName = "Power";
		watch.gameObject.SetActive (true);
		var scene = new GameObject ("SceneSettings").AddComponent<SceneSettings> ();
		KickStarter.eventManager.Call_OnVariableChange (power);
		// The change is not counted before the scene settings object has had a frame.
		Assert.Equal (0, changed.Runs);
		Engine.Frame ();
		KickStarter.eventManager.Call_OnVariableChange (power);
		// After a frame, a change to Power runs the list and a change to Fan does not.
		KickStarter.eventManager.Call_OnVariableChange (variables.vars[1]);
		Assert.Equal (1, changed.Runs);
	}

	[Fact]
	public void J_CallALTimer ()
	{
		KickStarter.CreateGameEngine ();
		// Three options with IDs 1 to 3; Interact starts the conversation.
		var conversation = new GameObject ("DefaultConversation").AddComponent<Conversation> ();
		conversation.options.AddRange (new[] { new ButtonDialog { ID = 1, label = "Yes" }, new ButtonDialog { ID = 2, label = "No" }, new ButtonDialog { ID = 3, label = "Bye" } });
		conversation.Interact ();
		var menuCanvas = new GameObject ("ConversationCanvas", typeof (RectTransform)).AddComponent<Canvas> ();
		var menu = ScriptableObject.CreateInstance<Menu> ();
		menu.title = "Conversation";
		menu.canvas = menuCanvas;
		KickStarter.menuManager.menus.Add (menu);
		// The conversation menu is turned on so the test can check that the timer closes it.
		PlayerMenus.GetMenuWithName ("Conversation").TurnOn (false);
		var timer = WithList (AddInactive<CallALOnTimer> ("Timer"), out Count step);
		timer.TimeUntilCall = 2f;
		timer.gameObject.SetActive (true);

		// 19 frames of 0.1 s make 1.9 s, just under the 2 s delay.
		Engine.Frames (19, 0.1f);
		Assert.Equal (0, step.Runs);
		// Resetting restarts the count, so another 1.9 s still fires nothing even though 3.8 s
		// have passed in total.
		timer.ResetTimer ();
		Engine.Frames (19, 0.1f);
		Assert.Equal (0, step.Runs);
		// Two more frames bring the time since the reset to 2.1 s, and the list runs once.
		Engine.Frames (2, 0.1f);
		Assert.Equal (1, step.Runs);
		// After firing, the timer deactivates its own object.
		Assert.False (timer.gameObject.activeSelf);
		// No option was picked, so the last one ends the talk.
		Assert.Equal (2, conversation.lastOption);
		// The third option, Bye, is marked as chosen, and the conversation menu is closed.
		Assert.True (conversation.options[2].hasBeenChosen);
		Assert.False (menu.IsEnabled ());
	}

	[Fact]
	public void J_CanvasFade ()
	{
		var panel = new GameObject ("Panel");
		// The panel is inactive while the fade components are added and FadeTime is set.
		panel.SetActive (false);
		var fader = panel.AddComponent<CanvasFader> ();
		fader.FadeTime = 2f;
		var fadeIn = panel.AddComponent<CanvasFadeIn> ();
		var fadeOut = panel.AddComponent<CanvasFadeOut> ();
		panel.SetActive (true);
		Engine.Frame ();
		// After the frame, the panel has the CanvasGroup that the fades drive.
		var group = panel.GetComponent<CanvasGroup> ();
		group.alpha = 0.5f;

		// From half way, the fade in has one second left.
		fadeIn.Run ();
		Engine.Frames (5, 0.1f);
		// A full fade takes 2 s, so alpha rises by 0.5 per second: 0.5 plus 0.5 s times 0.5 gives
		// 0.75.
		Assert.Equal (0.75f, group.alpha, 2);
		Assert.False (fadeIn.IsFinished ());
		// Six more frames make 1.1 s in total, so alpha reaches 1, holds there, and the fade
		// reports finished.
		Engine.Frames (6, 0.1f);
		Assert.Equal (1f, group.alpha);
		Assert.True (fadeIn.IsFinished ());

		fadeOut.Run ();
		// Fading out from 1 at the same rate, 0.5 s gives 0.75.
		Engine.Frames (5, 0.1f);
		Assert.Equal (0.75f, group.alpha, 2);
		// Skip jumps straight to the end value and finishes the fade.
		fadeOut.Skip ();
		Assert.Equal (0f, group.alpha);
		Assert.True (fadeOut.IsFinished ());
		// Skipping a fade-in sets full alpha at once, even when no fade-in is running.
		fadeIn.Skip ();
		Assert.Equal (1f, group.alpha);
	}

	[Fact]
	public void J_AnyKey ()
	{
		KickStarter.CreateGameEngine ();
		var held = new HashSet<string> ();
		// Button state comes from this set instead of real input.
		KickStarter.playerInput.InputGetButtonDelegate = name => held.Contains (name);
		var prompt = AddInactive<CheckAnyKey> ("PressAnyKey");
		prompt.gameObject.AddComponent<Image> ();
		// The Menu button is not counted as a key press.
		prompt.ignoredButton = "Menu";
		prompt.actionList = WithList (new GameObject ("Start").AddComponent<CallAL> (), out Count step);
		prompt.gameObject.SetActive (true);

		float stick = 0f;
		KickStarter.playerInput.InputGetAxisDelegate = name => name == "Horizontal" ? stick : 0f;
		// Holding the ignored button together with Escape runs nothing.
		held.Add ("Menu");
		Engine.SetKey (KeyCode.Escape, true);
		Engine.Frame ();
		Assert.Equal (0, step.Runs);
		// A moved stick is not a key press either.
		held.Clear ();
		stick = 0.5f;
		Engine.Frame ();
		Assert.Equal (0, step.Runs);
		stick = 0f;
		Engine.Frame ();
		// Escape is still held from before, so once Menu is released and the stick is at rest, the
		// step runs.
		Assert.Equal (1, step.Runs);
		// It fires once.
		Engine.Frame ();
		Assert.Equal (1, step.Runs);

		var again = AddInactive<CheckAnyKey> ("Return");
		// Both prompts share one CallAL, so their runs add to the same count.
		again.actionList = prompt.actionList;
		again.gameObject.SetActive (true);
		var element = ScriptableObject.CreateInstance<MenuButton> ();
		element.title = "Return";
		// A click on a menu element titled Return runs the shared list once more.
		KickStarter.eventManager.Call_OnMenuElementClick (ScriptableObject.CreateInstance<Menu> (), element, 0, 1);
		Assert.Equal (2, step.Runs);
	}

	[Fact]
	public void J_ChineseMargin ()
	{
		KickStarter.CreateGameEngine ();
		// Language index 1 is Chinese.
		KickStarter.speechManager.languages = new List<string> { "English", "Chinese" };
		var rect = new GameObject ("Subtitle", typeof (RectTransform)).AddComponent<ChineseTextMargin> ().GetComponent<RectTransform> ();
		Assert.Equal (new Vector2 (0.5f, 0.05f), rect.pivot);

		Options.SetLanguage (1);
		// Switching to Chinese lowers the pivot to -0.1 and switching back restores 0.05, with no
		// frame in between, so the component follows language changes as they happen.
		Assert.Equal (new Vector2 (0.5f, -0.1f), rect.pivot);
		Options.SetLanguage (0);
		Assert.Equal (new Vector2 (0.5f, 0.05f), rect.pivot);
	}

	[Fact]
	public void J_CinematicCursor ()
	{
		KickStarter.CreateGameEngine ();
		var cinematic = new GameObject ("Cinematic").AddComponent<CinematicsCursorVisibility> ();
		// After a frame with the component present, the cursor is off.
		Engine.Frame ();
		Assert.True (KickStarter.stateHandler.CursorIsOff);

		KickStarter.stateHandler.gameState = GameState.Paused;
		// The flag follows the game state: the cursor is on while Paused and off again in Normal.
		Assert.False (KickStarter.stateHandler.CursorIsOff);
		KickStarter.stateHandler.gameState = GameState.Normal;
		Assert.True (KickStarter.stateHandler.CursorIsOff);

		cinematic.gameObject.SetActive (false);
		// Deactivating the component turns the cursor back on.
		Assert.False (KickStarter.stateHandler.CursorIsOff);
		cinematic.gameObject.SetActive (true);
		// An object destroyed while active is gone only after the frame, and the cursor is on from
		// then.
		UnityEngine.Object.Destroy (cinematic.gameObject);
		Engine.Frame ();
		Assert.False (KickStarter.stateHandler.CursorIsOff);
	}

	[Fact]
	public void J_Clock ()
	{
		KickStarter.CreateGameEngine ();
		var text = new GameObject ("ClockText").AddComponent<Text> ();
		var variables = new GameObject ("Vars").AddComponent<Variables> ();
		var minutes = new GVar (1) { label = "MinutesElapsed", val = 30 };
		variables.vars.Add (minutes);
		// Each clock is configured on an inactive object and activated last, so its start-up sees
		// all fields set.
		Clock StartClock (string start, string end)
		{
			var started = AddInactive<Clock> ("Clock");
			started.ClockText = text;
			started.Variables = variables;
			started.StartClockTime = start;
			started.EndClockTime = end;
			started.gameObject.SetActive (true);
			return started;
		}
		var clock = StartClock ("9:00", "12:00");
		Engine.Frame ();
		// 9:00 plus the 30 elapsed minutes.
		Assert.Equal ("9:30", text.text);
		Assert.Equal (30, minutes.val);

		// A loaded save past the end loops back one hour.
		minutes.val = 200;
		// 9:00 plus 200 minutes is 12:20, past the 12:00 end, so an hour comes off: 140 minutes,
		// which shows as 11:20.
		KickStarter.eventManager.Call_OnFinishLoading ();
		Engine.Frame ();
		Assert.Equal ("11:20", text.text);
		Assert.Equal (140, minutes.val);

		// 12-hour times across noon: "2:00" ends in the afternoon.
		clock.gameObject.SetActive (false);
		minutes.val = 30;
		// An end of 2:00 after a start of 11:00 is read as 14:00, so 30 minutes falls inside the
		// range and is left alone.
		StartClock ("11:00", "2:00");
		Engine.Frame ();
		Assert.Equal ("11:30", text.text);
		Assert.Equal (30, minutes.val);
	}

	[Fact]
	public void J_FurySave ()
	{
		KickStarter.CreateGameEngine ();
		Engine.Frame ();
		var handler = new SaveFileHandler_FurySdk ();
		// All save operations below go through this handler.
		SaveSystem.SaveFileHandler = handler;
		KickStarter.variablesManager.vars.Add (new GVar (5) { val = 7 });
		var lamp = new GameObject ("Lamp");
		var renderer = lamp.AddComponent<SpriteRenderer> ();
		renderer.color = new Color (1f, 0f, 0f, 1f);
		// RememberTint with constant ID 40 stores the renderer's color in the save.
		lamp.AddComponent<RememberTint> ().constantID = 40;
		var saved = new List<SaveFile> ();
		// The finishing event passes on the SaveFile, which is kept for the deletion below.
		KickStarter.eventManager.OnFinishSaving += saved.Add;
		var log = CaptureLog ();

		SaveSystem.SaveGame (1);
		Assert.Equal ("Save_1.save", Assert.Single (saved).fileName);
		Assert.Contains ("Log: File written: Save_1.save", log);
		// The file is written exactly once somewhere under the data folder.
		Assert.Single (Directory.GetFiles (Engine.DataFolder, "Save_1.save", SearchOption.AllDirectories));

		GlobalVariables.SetIntegerValue (5, 0);
		renderer.color = Color.white;
		// The values are changed before loading, so the restored 7 and the red color prove that
		// loading worked.
		SaveSystem.LoadGame (1);
		Engine.Frame ();
		Assert.Equal (7, GlobalVariables.GetIntegerValue (5));
		Assert.Equal (new Color (1f, 0f, 0f, 1f), renderer.color);

		// Profile 0 lists the slot with the label "Save 1".
		var found = handler.GatherSaveFiles (0).Result;
		Assert.Equal ("Save 1", Assert.Single (found).label);
		// Deleting removes the file from disk and from the gathered list.
		handler.Delete (saved[0]);
		Assert.Empty (Directory.GetFiles (Engine.DataFolder, "Save_1.save", SearchOption.AllDirectories));
		Assert.Empty (handler.GatherSaveFiles (0).Result);

		// Each profile lists its own save of a slot.
		SaveSystem.SaveGame (1);
		// Slot 1 is saved again for the default profile and for profile 1.
		SaveSystem.SaveGame (1, 1);
		// The returned value is discarded and foundSaveFiles is read instead; it lists only the
		// current profile's save.
		_ = KickStarter.saveSystem.GatherSaveFiles ();
		Assert.Equal ("Save_1.save", Assert.Single (KickStarter.saveSystem.foundSaveFiles).fileName);
	}

	[Fact]
	public void J_DeleteGame ()
	{
		KickStarter.CreateGameEngine ();
		Engine.Frame ();
		SaveSystem.SaveFileHandler = new SaveFileHandler_FurySdk ();
		// Slot 3 is written before the delete component exists.
		SaveSystem.SaveGame (3);
		var variables = new GameObject ("SaveMenu").AddComponent<Variables> ();
		// SelectedSaveSlot tells DeleteGame which slot to delete.
		variables.vars.Add (new GVar (1) { label = "SelectedSaveSlot", val = 3 });
		var deleting = new GVar (2) { label = "IsDeletingSave", type = VariableType.Boolean };
		variables.vars.Add (deleting);
		var delete = AddInactive<DeleteGame> ("Delete");
		delete.Variables = variables;
		bool wasDeleting = false;
		// The handler records the flag's value at the moment the delete event fires.
		KickStarter.eventManager.OnDeleteSave += () => wasDeleting = deleting.BooleanValue;
		delete.gameObject.SetActive (true);

		delete.DeleteSave ();
		Assert.True (wasDeleting);
		// IsDeletingSave is true while the delete event fires and false again afterwards.
		Assert.False (deleting.BooleanValue);
		Assert.False (SaveSystem.DoesSaveExist (3));
		Assert.Empty (Directory.GetFiles (Engine.DataFolder, "Save_3.save", SearchOption.AllDirectories));
	}

	[Fact]
	public void J_Danger ()
	{
		KickStarter.CreateGameEngine ();
		// DangerHandling derives from CallAL, so WithList can give it a counting list.
		var danger = WithList (new GameObject ("Danger").AddComponent<DangerHandling> (), out Count step);
		// IsInDanger reads the boolean global g_bDanger, which has ID 9.
		KickStarter.variablesManager.vars.Add (new GVar (9) { label = "g_bDanger", type = VariableType.Boolean });
		Assert.False (danger.IsInDanger);
		GlobalVariables.SetBooleanValue (9, true);
		Assert.True (danger.IsInDanger);

		danger.RunDangerInteraction ();
		Assert.Equal (1, step.Runs);
	}

	[Fact]
	public void J_FirepitSorting ()
	{
		KickStarter.CreateGameEngine ();
		var andrea = new GameObject ("Andrea").AddComponent<SpriteRenderer> ();
		// Sorting orders start at 10 for Andrea, 20 for the firepit at y 1, and 21 for the hook.
		andrea.sortingOrder = 10;
		var firepit = new GameObject ("Firepit").AddComponent<SpriteRenderer> ();
		firepit.transform.position = new Vector3 (0f, 1f, 0f);
		firepit.sortingOrder = 20;
		var sortingMap = firepit.gameObject.AddComponent<FollowSortingMap> ();
		var hook = new GameObject ("Hook").AddComponent<SpriteRenderer> ();
		hook.sortingOrder = 21;
		var sorting = new GameObject ("Sorting").AddComponent<EnsureFirepitAndHookSorting> ();
		sorting.Andrea = andrea;
		sorting.Firepit = firepit;
		sorting.Hook = hook;

		// Andrea above the firepit: nothing changes.
		andrea.transform.position = new Vector3 (0f, 2f, 0f);
		sorting.SetupSorting ();
		Assert.Equal (21, hook.sortingOrder);
		Assert.True (sortingMap.enabled);

		andrea.transform.position = new Vector3 (0f, -1f, 0f);
		sorting.SetupSorting ();
		// With Andrea below the firepit, the hook goes to 10 - 1 = 9 and the firepit to 10 - 2 =
		// 8, both under Andrea. The sorting map is turned off so it cannot overwrite these values.
		Assert.Equal (9, hook.sortingOrder);
		Assert.Equal (8, firepit.sortingOrder);
		Assert.False (sortingMap.enabled);
		// Reset hands control back to the sorting map.
		sorting.ResetSorting ();
		Assert.True (sortingMap.enabled);
	}

	[Fact]
	public void J_DistanceTint ()
	{
		KickStarter.CreateGameEngine ();
		// The weather is set to rainy before the scene starts.
		KickStarter.variablesManager.vars.Add (new GVar (1) { label = "Weather", val = (int) Weather.Rainy });
		var rainy = new Material (Shader.Find ("Sprites/Default")) { name = "Rain" };
		var tree = new GameObject ("Tree");
		tree.transform.position = new Vector3 (5f, 0f, 0f);
		tree.SetActive (false);
		var renderer = tree.AddComponent<SpriteRenderer> ();
		var tint = tree.AddComponent<DistanceTint> ();
		tint.StartPosition = new GameObject ("Near").transform;
		tint.EndPosition = new GameObject ("Far").transform;
		tint.EndPosition.position = new Vector3 (10f, 0f, 0f);
		// The curve maps 0 to 0 and 1 to 2.
		tint.TintCurve = AnimationCurve.Linear (0f, 0f, 1f, 2f);
		tint.Rainy = rainy;
		tree.SetActive (true);

		KickStarter.eventManager.Call_OnStartScene ();
		Engine.Frame ();
		Material copy = renderer.sharedMaterial;
		Assert.NotSame (rainy, copy);
		// The tree at x 5 sits halfway from 0 to 10, a ratio of 0.5, which the curve turns into 1.
		// That value is set on a copy of the rainy material, and the shared original stays at 0.
		Assert.Equal (1f, copy.GetFloat ("_TintRatio"), 4);
		Assert.Equal (0f, rainy.GetFloat ("_TintRatio"));

		// No night material: the renderer's own material comes back.
		GlobalVariables.SetIntegerValue (1, (int) Weather.Night);
		// Loading reads the weather again and picks the material to match.
		KickStarter.eventManager.Call_OnFinishLoading ();
		Assert.NotSame (copy, renderer.sharedMaterial);
		Assert.NotEqual ("Rain", renderer.sharedMaterial.name);
	}

	[Fact]
	public void J_ChaseKathy ()
	{
		KickStarter.CreateGameEngine ();
		var kathy = new GameObject ("Kathy").AddComponent<AC.Player> ();
		kathy.transform.position = new Vector3 (5f, 0f, 0f);
		var safe = new GameObject ("Safe").AddComponent<PolygonCollider2D> ();
		// The safe area spans x 8 to 12 and y -1 to 1.
		safe.points = new[] { new Vector2 (8f, -1f), new Vector2 (12f, -1f), new Vector2 (12f, 1f), new Vector2 (8f, 1f) };
		var andrea = new GameObject ("Andrea");
		andrea.SetActive (false);
		var npc = andrea.AddComponent<NPC> ();
		var body = new GameObject ("Body");
		body.transform.SetParent (andrea.transform);
		var anim = body.AddComponent<SpriteAnim> ();
		var chase = andrea.AddComponent<ChaseKathy> ();
		chase.dontFollowAreas = new[] { safe };
		chase.punchGlassAnimation = new AnimationClip { name = "Punch" };
		andrea.SetActive (true);
		Engine.Frame ();
		// Without StartFollowing there is no target.
		Assert.Null (npc.GetFollowTarget ());

		chase.StartFollowing ();
		Engine.Frame ();
		Assert.Same (kathy, npc.GetFollowTarget ());
		kathy.transform.position = new Vector3 (10f, 0f, 0f);
		Engine.Frame ();
		// Kathy at x 10 is inside the safe area, so the follow target is cleared.
		Assert.Null (npc.GetFollowTarget ());

		// Close by: a punch, then back to idle once the player is safe.
		kathy.transform.position = new Vector3 (0.3f, 0f, 0f);
		andrea.transform.position = Vector3.zero;
		Engine.Frame ();
		// At a distance of 0.3, Andrea switches to a custom state for the punch.
		Assert.Equal (CharState.Custom, npc.charState);
		Engine.Frames (20, 0.05f);
		// After 1 s, the punch clip plays on the child's SpriteAnim.
		Assert.Same (chase.punchGlassAnimation, anim.CurrentClip);
		kathy.transform.position = new Vector3 (10f, 0f, 0f);
		Engine.Frames (20, 0.05f);
		Assert.Equal (CharState.Idle, npc.charState);
		// 1 s after Kathy reaches safety, Andrea is idle again and no clip is playing.
		Assert.Null (anim.CurrentClip);

		// Stopped mid-punch and started again: the chase goes on.
		kathy.transform.position = new Vector3 (0.3f, 0f, 0f);
		Engine.Frame ();
		chase.StopFollowing ();
		// After a stop and a restart during the punch, Kathy is moved out of reach and outside the
		// safe area, and the follow resumes.
		chase.StartFollowing ();
		kathy.transform.position = new Vector3 (5f, 0f, 0f);
		Engine.Frame ();
		Assert.Same (kathy, npc.GetFollowTarget ());
	}

	[Fact]
	public void J_CoreySpit ()
	{
		var mouth = new GameObject ("Mouth").AddComponent<SpriteRenderer> ();
		mouth.sprite = MakeSprite ("Mouth1");
		var spit = new GameObject ("Spit").AddComponent<SpriteAnim> ();
		var corey = new GameObject ("Corey").AddComponent<CoreySpit> ();
		corey.MouthRenderer = mouth;
		corey.SpitAnim = spit;
		corey.SpitClips = new[] { new AnimationClip { name = "Spit" } };

		// The spit clip plays on the first frame.
		Engine.Frame ();
		Assert.Same (corey.SpitClips[0], spit.CurrentClip);
		spit.Deactivate ();
		Engine.Frame ();
		// After Deactivate, no clip starts again while the mouth sprite stays the same.
		Assert.Null (spit.CurrentClip);
		mouth.sprite = MakeSprite ("Mouth2");
		Engine.Frame ();
		// A new mouth sprite starts the spit clip again.
		Assert.Same (corey.SpitClips[0], spit.CurrentClip);
	}

	[Fact]
	public void J_AudioFilterSetup ()
	{
		var radio = new GameObject ("Radio").AddComponent<CompressedAudioFilters> ();
		// The editor's Reset message.
		MethodInfo reset = typeof (CompressedAudioFilters).GetMethod ("Reset", BindingFlags.Instance | BindingFlags.NonPublic);
		// Reset is invoked twice; the counts below show that the second call adds no duplicates.
		reset.Invoke (radio, null);
		reset.Invoke (radio, null);

		var behaviours = radio.GetComponent<BehavioursSwitch> ().Behaviours;
		Assert.Equal (3, behaviours.Count);
		Assert.NotNull (radio.GetComponent<RememberBehavioursState> ());
		Assert.Equal (1300f, radio.GetComponent<AudioHighPassFilter> ().cutoffFrequency);
		Assert.Equal (2000f, radio.GetComponent<AudioLowPassFilter> ().cutoffFrequency);
		Assert.Equal (0.5f, radio.GetComponent<AudioDistortionFilter> ().distortionLevel);
		Assert.Contains (radio.GetComponent<AudioDistortionFilter> (), behaviours);
	}

	[Fact]
	public void J_ControllerMenuInput ()
	{
		KickStarter.CreateGameEngine ();
		var down = new HashSet<string> ();
		float flip = 0f;
		// Button presses and axes come from these delegates instead of real input.
		KickStarter.playerInput.InputGetButtonDownDelegate = name => down.Contains (name);
		KickStarter.playerInput.InputGetAxisDelegate = name => name == "UIPageFlip" ? flip : 0f;

		var button = new GameObject ("Close").AddComponent<Button> ();
		int clicks = 0;
		button.onClick.AddListener (() => clicks++);
		button.gameObject.AddComponent<ControllerButtonActivation> ().ButtonName = "UICancel";
		down.Add ("UICancel");
		Engine.Frame ();
		// One click while the game state is Normal.
		Assert.Equal (1, clicks);
		KickStarter.stateHandler.gameState = GameState.Paused;
		// While Paused, the press does not click.
		Engine.Frame ();
		Assert.Equal (1, clicks);
		KickStarter.stateHandler.gameState = GameState.Normal;
		button.interactable = false;
		// A non-interactable button is not clicked either.
		Engine.Frame ();
		Assert.Equal (1, clicks);
		button.interactable = true;
		KickStarter.stateHandler.gameState = GameState.Normal;
		down.Clear ();

		var left = MakeElement<MenuButton> ("PrevPage");
		var right = MakeElement<MenuButton> ("NextPage");
		var menu = MakeMenu ("Notebook", left, right);
		menu.TurnOn (false);
		var flipper = new GameObject ("Flipper", typeof (RectTransform));
		// The flipper is placed under the menu's canvas.
		flipper.transform.SetParent (menu.canvas.transform);
		var pageFlip = flipper.AddComponent<ControllerPageFlip> ();
		pageFlip.leftButtonName = "PrevPage";
		pageFlip.rightButtonName = "NextPage";
		var clicked = new List<string> ();
		KickStarter.eventManager.OnMenuElementClick += (m, e, slot, b) => clicked.Add (e.title);
		Engine.Frame ();

		flip = 0.5f;
		// Holding 0.5 for three frames gives one NextPage click, not three.
		Engine.Frames (3);
		flip = 0f;
		Engine.Frame ();
		flip = -0.2f;
		// -0.2 clicks nothing, while -0.9 clicks PrevPage, so the trigger point lies between 0.2
		// and 0.5 in size.
		Engine.Frame ();
		flip = -0.9f;
		Engine.Frame ();
		Assert.Equal (new[] { "NextPage", "PrevPage" }, clicked);
	}

	[Fact]
	public void J_TextHighlight ()
	{
		KickStarter.CreateGameEngine ();
		var events = new GameObject ("EventSystem").AddComponent<EventSystem> ();
		var frame = new GameObject ("Frame");
		var label = new GameObject ("Label").AddComponent<Text> ();
		label.transform.SetParent (frame.transform);
		var park = MakeElement<MenuButton> ("Park");
		park.hotspotLabel = "Park";
		MakeMenu ("Locations", park).TurnOn (false);
		// The highlight goes on the Unity button object of the Park element.
		var option = park.uiButton.gameObject;
		var highlight = option.AddComponent<LocationTextHighlight> ();
		highlight.Highlight = frame.transform;
		Engine.Frame ();
		frame.SetActive (false);

		// With the mouse, selecting only refreshes the text.
		events.SetSelectedGameObject (option);
		// With mouse input, selecting refreshes the label text but leaves the frame hidden.
		Assert.Equal ("Park", label.text);
		Assert.False (frame.activeSelf);
		events.SetSelectedGameObject (null);

		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		park.hotspotLabel = "Old park";
		events.SetSelectedGameObject (option);
		Assert.Equal ("Old park", label.text);
		// The label shows the hotspot label that is current when the option is selected, and with
		// controller input the frame becomes visible.
		Assert.True (frame.activeSelf);
		events.SetSelectedGameObject (null);
		// Deselecting hides the frame.
		Assert.False (frame.activeSelf);
		events.SetSelectedGameObject (option);
		highlight.enabled = false;
		// Disabling the component hides the frame even while the option stays selected.
		Assert.False (frame.activeSelf);
	}

	[Fact]
	public void J_CustomButton ()
	{
		KickStarter.CreateGameEngine ();
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		var events = new GameObject ("EventSystem").AddComponent<EventSystem> ();
		var option = new GameObject ("Option");
		option.SetActive (false);
		var button = option.AddComponent<CustomButton> ();
		var label = new GameObject ("Label").AddComponent<Text> ();
		label.transform.SetParent (option.transform);
		button.targetGraphic = label;
		var colors = button.colors;
		colors.disabledColor = new Color (0.5f, 0.5f, 0.5f, 1f);
		// A fade duration of zero makes color changes show in canvasRenderer at once.
		colors.fadeDuration = 0f;
		button.colors = colors;
		var hotspot = option.AddComponent<Hotspot> ();
		var nav = ScriptableObject.CreateInstance<ActionListAsset> ();
		var step = ScriptableObject.CreateInstance<Count> ();
		nav.actions.Add (step);
		nav.parameters.Add (new ActionParameter (0) { parameterType = ParameterType.Integer });
		button.alNavigation = nav;
		option.SetActive (true);
		Engine.Frame ();
		// An interactable button shows white.
		Assert.Equal (Color.white, label.canvasRenderer.GetColor ());

		// Made non-interactable in a cutscene, the button keeps its look until the cutscene ends.
		KickStarter.stateHandler.StartCutscene ();
		button.interactable = false;
		Engine.Frame ();
		// Made non-interactable during a cutscene, the button still shows white.
		Assert.Equal (Color.white, label.canvasRenderer.GetColor ());
		KickStarter.stateHandler.EndCutscene ();
		Engine.Frame ();
		// Once the cutscene has ended and a frame has run, the grey disabled color applies.
		Assert.Equal (new Color (0.5f, 0.5f, 0.5f, 1f), label.canvasRenderer.GetColor ());

		button.interactable = true;
		events.SetSelectedGameObject (option);
		// Selecting the button makes its Hotspot the active one; deselecting clears it.
		Assert.Same (hotspot, KickStarter.playerInteraction.GetActiveHotspot ());
		events.SetSelectedGameObject (null);
		Assert.Null (KickStarter.playerInteraction.GetActiveHotspot ());

		button.OnMove (new AxisEventData (events) { moveDir = MoveDirection.Down });
		// 3 is the value of Unity's MoveDirection.Down; it is written into parameter 0, and the
		// navigation asset then runs once.
		Assert.Equal (3, nav.parameters[0].intValue);
		Assert.Equal (1, step.Runs);
	}

	[Fact]
	public void J_CustomToggle ()
	{
		KickStarter.CreateGameEngine ();
		var events = new GameObject ("EventSystem").AddComponent<EventSystem> ();
		var lamp = new GameObject ("Lamp");
		lamp.AddComponent<CustomToggle> ();
		var hotspot = lamp.AddComponent<Hotspot> ();
		Engine.Frame ();

		events.SetSelectedGameObject (lamp);
		// Selecting the toggle makes its Hotspot active, the same as for the button.
		Assert.Same (hotspot, KickStarter.playerInteraction.GetActiveHotspot ());
		events.SetSelectedGameObject (null);
		Assert.Null (KickStarter.playerInteraction.GetActiveHotspot ());
	}

	[Fact]
	public void J_CustomToggle_ElevatorShowsItsSelection ()
	{
		KickStarter.CreateGameEngine ();
		var events = new GameObject ("EventSystem").AddComponent<EventSystem> ();
		var floor = new GameObject ("Floor2");
		var selection = new GameObject ("Selection").AddComponent<Image> ();
		selection.transform.SetParent (floor.transform);
		var elevator = floor.AddComponent<ElevatorButton> ();
		Engine.Frame ();
		// After a frame, SelectionImage is the Image found on the child.
		Assert.Same (selection, elevator.SelectionImage);

		events.SetSelectedGameObject (floor);
		// The image is visible only while the button is selected.
		Assert.True (selection.enabled);
		events.SetSelectedGameObject (null);
		Assert.False (selection.enabled);
	}

	[Fact]
	public void J_DelayedFollow ()
	{
		KickStarter.CreateGameEngine ();
		var boat = new GameObject ("Boat").transform;
		var wake = new GameObject ("Wake").transform;
		wake.position = new Vector3 (0f, -1f, 0f);
		var target = new GameObject ("Target").transform;
		var follow = AddInactive<DelayedFollow> ("Follow");
		follow.ObjectFollowing = boat;
		follow.Target = target;
		// The wake follows the boat in x and keeps its own y.
		follow.ConnectedToMove = new[] { wake };
		follow.LimitHigh = new GameObject ("Limit").transform;
		follow.LimitHigh.position = new Vector3 (1.5f, 0f, 0f);
		// A small threshold, so movement counts as stopped only when it has nearly ceased.
		follow.movementThreshold = 0.001f;
		follow.OnStartMoving = WithList (new GameObject ("Start").AddComponent<CallAL> (), out Count started);
		follow.OnStopMoving = WithList (new GameObject ("Stop").AddComponent<CallAL> (), out Count stopped);
		follow.OnHitLimit = WithList (new GameObject ("Hit").AddComponent<CallAL> (), out Count hit);
		// The fields are set while the object is inactive, then it is activated.
		follow.gameObject.SetActive (true);
		Engine.Frame ();

		target.position = new Vector3 (1f, 0f, 0f);
		Engine.Frame ();
		Assert.Equal (1, started.Runs);
		// The start list runs once, and in one frame the boat covers only a small part of the
		// distance, between 0.005 and 0.05.
		Assert.InRange (boat.position.x, 0.005f, 0.05f);
		Engine.Frames (300);
		Assert.InRange (boat.position.x, 0.9f, 1f);
		Assert.Equal (boat.position.x, wake.position.x, 4);
		Assert.Equal (-1f, wake.position.y);
		// The stop list runs once, after the movement settles.
		Assert.Equal (1, stopped.Runs);

		// Past the limit the move stops there, and the limit is reported once.
		target.position = new Vector3 (5f, 0f, 0f);
		Engine.Frames (200);
		// The target is at 5, but the boat stops at or below the 1.5 limit.
		Assert.InRange (boat.position.x, 1f, 1.5f);
		Assert.Equal (1, hit.Runs);
		Assert.Equal (2, started.Runs);
		// The second move adds one more start and one more stop.
		Assert.Equal (2, stopped.Runs);
	}

	[Fact]
	public void J_DormFocus ()
	{
		KickStarter.CreateGameEngine ();
		var events = new GameObject ("EventSystem").AddComponent<EventSystem> ();
		var desk = MakeMenu ("DormDesk");
		desk.navigationOrder = 1;
		var boot = MakeMenu ("DormComputerBoot", MakeElement<MenuButton> ("Start"));
		var laptop = MakeMenu ("DormLaptop", MakeElement<MenuButton> ("Open"));
		foreach (string name in new[] { "DormComputerBIOS", "DormStationaryDesktop", "DormTextEditor", "DormMemoryUtility", "DormPassDecrypt" })
		{
			MakeMenu (name);
		}
		var variables = new GameObject ("DeskVariables").AddComponent<Variables> ();
		// PopUp options Laptop at 0 and Stationary at 1; the value starts at 1.
		var shown = new GVar (1) { label = "CurrentlyShownComputer", type = VariableType.PopUp, popUps = new[] { "Laptop", "Stationary" }, val = 1 };
		variables.vars.Add (shown);
		var focus = AddInactive<DormFocusPriority> ("Focus");
		focus.DeskVariables = variables;
		focus.gameObject.SetActive (true);
		desk.TurnOn (false);
		boot.TurnOn (false);
		laptop.TurnOn (false);
		Engine.Frame ();

		Assert.True (KickStarter.playerMenus.FindFirstSelectedElement ());
		// With Stationary shown, the boot menu's Start is selected.
		Assert.Equal ("Start", events.currentSelectedGameObject.name);
		shown.val = 0;
		Assert.True (KickStarter.playerMenus.FindFirstSelectedElement ());
		// With Laptop shown, Open is selected; the variable is read at the time of the call, so no
		// frame is needed.
		Assert.Equal ("Open", events.currentSelectedGameObject.name);

		// Another menu has the focus: AC picks the first open menu's element.
		var other = MakeMenu ("Pause");
		other.navigationOrder = 5;
		other.TurnOn (false);
		Assert.True (KickStarter.playerMenus.FindFirstSelectedElement ());
		Assert.Equal ("Start", events.currentSelectedGameObject.name);
	}

	[Fact]
	public void J_DelayedFollow_KeepsTheInitialOffset ()
	{
		KickStarter.CreateGameEngine ();
		var boat = new GameObject ("Boat").transform;
		var target = new GameObject ("Target").transform;
		target.position = new Vector3 (2f, 0f, 0f);
		var follow = AddInactive<DelayedFollow> ("Follow");
		follow.ObjectFollowing = boat;
		follow.Target = target;
		// The starting difference of 2 between target and boat is kept.
		follow.KeepInitialOffset = true;
		follow.ConnectedToMove = new Transform[0];
		follow.gameObject.SetActive (true);

		Engine.Frame ();
		// So the boat stays at 0.
		Assert.Equal (0f, boat.position.x, 3);
		target.position = new Vector3 (3f, 0f, 0f);
		Engine.Frames (300);
		// The boat approaches the target's 3 minus 2, which is 1.
		Assert.InRange (boat.position.x, 0.9f, 1f);
		follow.TeleportToTarget ();
		// TeleportToTarget moves the boat straight to exactly 1.
		Assert.Equal (1f, boat.position.x, 3);
	}

	[Fact]
	public void J_Credits ()
	{
		KickStarter.CreateGameEngine ();
		var menu = MakeMenu ("Credits");
		menu.TurnOn (false);
		GameObject Prefab (string name)
		{
			var prefab = new GameObject (name, typeof (RectTransform));
			var text = new GameObject ("Text", typeof (RectTransform));
			text.transform.SetParent (prefab.transform);
			text.AddComponent<Text> ();
			return prefab;
		}
		var panel = new GameObject ("Panel", typeof (RectTransform));
		var group = panel.AddComponent<CanvasGroup> ();
		var director = new Credit { Title = "Director" };
		director.Add ("Ann");
		var music = new Credit { Title = "Music" };
		music.Add ("Bob");
		music.Add ("Cy");
		var first = new Section ();
		first.Add (director);
		var second = new Section ();
		second.Add (music);
		var credits = AddInactive<CreditsPresenter> ("Credits");
		credits.CreditPrefab = Prefab ("CreditPrefab");
		credits.NamePrefab = Prefab ("NamePrefab");
		credits.ParentPanel = panel.transform;
		credits.Credits = new ParsedCredits (new List<Section> { first, second });
		// Five IDs, one for each string: Director, Ann, Music, Bob and Cy.
		credits.TranslationIDs = new[] { 10, 11, 12, 13, 14 };
		credits.gameObject.SetActive (true);
		Engine.Frame ();
		// As the waitable-script action runs it: Run every frame until finished.
		void RunFor (int frames)
		{
			// Run is called before each 0.1 s frame.
			for (int i = 0; i < frames; i++)
			{
				credits.Run ();
				Engine.Frame (0.1f);
			}
		}

		// 0.8 of 1.5 s is 0.533, and OutQuad gives 1 - (1 - 0.533)^2, about 0.782.
		RunFor (8);
		// 0.8 of 1.5 s with DOTween's default ease, OutQuad.
		Assert.Equal (0.782f, group.alpha, 2);
		// The first section shows Director and Ann as labels, with line IDs 10 and 11.
		Assert.Equal (new[] { "Director", "Ann" }, menu.elements.ConvertAll (e => ((MenuLabel) e).label));
		Assert.Equal (new[] { 10, 11 }, menu.elements.ConvertAll (e => e.lineID));
		Assert.Equal ("Director", ((MenuLabel) menu.elements[0]).uiText.text);
		// Two more seconds complete the fade and bring the panel to y 0.
		RunFor (20);
		Assert.Equal (1f, group.alpha);
		Assert.Equal (0f, panel.transform.localPosition.y, 3);
		// Credits edited without gathering again: names with no ID get none.
		credits.TranslationIDs = new[] { 10, 11, 12 };
		// Cy is taken out of the translatable strings.
		credits.Credits.TranslatableStrings.Remove ("Cy");
		RunFor (48);
		Assert.Equal (new[] { "Music", "Bob", "Cy" }, menu.elements.ConvertAll (e => ((MenuLabel) e).label));
		// Music keeps ID 12; with only three IDs left, Bob gets -1, and so does Cy, which is no
		// longer translatable.
		Assert.Equal (new[] { 12, -1, -1 }, menu.elements.ConvertAll (e => e.lineID));
		Assert.False (credits.IsFinished ());

		// A click skips the section.
		Engine.SetMouseButton (0, true);
		Engine.Frame ();
		// A Run after the click frame clears the section's elements and reports finished.
		credits.Run ();
		Assert.Empty (menu.elements);
		Assert.True (credits.IsFinished ());
	}
}
