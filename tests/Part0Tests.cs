// Jobs of ../shared/jobs/part0.md.
using System;
using System.Collections.Generic;
using System.IO;
using AC;
using PowerTools;
using Rewired;
using UnityEngine;
using Xunit;

public class Part0Tests : EngineTest
{
	public Part0Tests ()
	{
		KickStarter.CreateGameEngine ();
	}

	// Records which socket an Action's End led to.
	class Mark : AC.Action
	{
		public int N;
		public List<int> Hits;
		public override float Run () { Hits.Add (N); return 0f; }
	}

	static List<string> CaptureLog ()
	{
		var log = new List<string> ();
		Application.logMessageReceived += (text, stack, type) => log.Add (text);
		return log;
	}

	static Cutscene MakeList (string name, params AC.Action[] actions)
	{
		var list = new GameObject (name).AddComponent<Cutscene> ();
		list.actions.AddRange (actions);
		return list;
	}

	// Runs the action in a list whose socket i leads to a marker; gives the socket taken (-1 for none).
	static int RunBranch (AC.Action action, int sockets = 2, List<ActionParameter> parameters = null)
	{
		var hits = new List<int> ();
		var list = MakeList ("Branch", action);
		if (parameters != null)
		{
			list.useParameters = true;
			list.parameters = parameters;
		}
		action.endings.Clear ();
		for (int i = 0; i < sockets; i++)
		{
			var mark = ScriptableObject.CreateInstance<Mark> ();
			mark.N = i;
			mark.Hits = hits;
			mark.endAction = ResultAction.Stop;
			list.actions.Add (mark);
			action.endings.Add (new ActionEnd (mark, list.actions));
		}
		list.Interact ();
		Engine.Frames (5);
		Assert.False (list.AreActionsRunning ());
		return hits.Count == 1 ? hits[0] : -1;
	}

	static void SetGlobal (int id, int value)
	{
		KickStarter.variablesManager.vars.Add (new GVar (id) { type = VariableType.Integer, val = value });
	}

	static Sprite MakeSprite (string name)
	{
		var sprite = Sprite.Create (new Texture2D (4, 4) { name = name }, new Rect (0f, 0f, 4f, 4f), Vector2.zero);
		sprite.name = name;
		return sprite;
	}

	[Fact]
	public void J_Templates ()
	{
		Assert.Equal (1, RunBranch (ScriptableObject.CreateInstance<ActionCheckTemplate> ()));
		Assert.Equal (0, RunBranch (ScriptableObject.CreateInstance<ActionCheckMultipleTemplate> (), 3));
	}

	[Fact]
	public void J_DebugLog ()
	{
		var log = CaptureLog ();
		var debug = ScriptableObject.CreateInstance<ActionDebug> ();
		debug.DebugString = "hi";
		var time = ScriptableObject.CreateInstance<ActionLogTime> ();
		time.TimeLogTitle = "T";
		var todo = ScriptableObject.CreateInstance<ActionTodo> ();
		todo.TodoNote = "x";
		Engine.Frames (3);
		float now = Time.unscaledTime;
		MakeList ("Intro", debug, time, todo).Interact ();

		Assert.Equal (new[] { "Intro: hi", "T: " + now, "TODO: x" }, log);
	}

	[Fact]
	public void J_DebugLog_StringFromParameter ()
	{
		var log = CaptureLog ();
		var debug = ScriptableObject.CreateInstance<ActionDebug> ();
		debug.DebugString = "hi";
		debug.DebugStringID = 2;
		var list = MakeList ("Intro", debug);
		list.useParameters = true;
		list.parameters.Add (new ActionParameter (2) { parameterType = ParameterType.String, stringValue = "from parameter" });
		list.Interact ();

		Assert.Equal (new[] { "Intro: from parameter" }, log);
	}

	[Fact]
	public void J_ActionFlow ()
	{
		var hits = new List<int> ();
		var a0 = ScriptableObject.CreateInstance<Mark> ();
		var a1 = ScriptableObject.CreateInstance<Mark> ();
		var a2 = ScriptableObject.CreateInstance<Mark> ();
		var actions = new List<AC.Action> { a0, a1, a2 };

		Assert.Same (a2, new ActionEnd { resultAction = ResultAction.Continue }.GetConnectedAction (a1, actions));
		Assert.Null (new ActionEnd { resultAction = ResultAction.Continue }.GetConnectedAction (a2, actions));
		var skip = new ActionEnd (a0, actions);
		Assert.Equal (0, skip.skipAction);
		Assert.Same (a0, skip.GetConnectedAction (a2, actions));
		Assert.Null (new ActionEnd ().GetConnectedAction (a0, actions));

		// The ending step records that it ran and leads nowhere.
		var ending = ScriptableObject.CreateInstance<ActionActionListEnding> ();
		var after = ScriptableObject.CreateInstance<Mark> ();
		after.Hits = hits;
		var list = MakeList ("Ends", ending, after);
		list.Interact ();
		Engine.Frame ();
		Assert.True (ending.hasRun);
		Assert.Empty (hits);
		Assert.Empty (ending.GetAllOutputs (list.actions));
	}

	[Fact]
	public void J_GlobalVarBranch ()
	{
		SetGlobal (0, 3);
		SetGlobal (1, 2);
		Assert.Equal (2, RunBranch (ScriptableObject.CreateInstance<ActionDaySwitch> (), 6));
		Assert.Equal (2, RunBranch (ScriptableObject.CreateInstance<ActionWeatherSwitch> (), 3));
	}

	[Fact]
	public void J_CheckClosest ()
	{
		var origin = new GameObject ("Origin");
		var a = new GameObject ("A");
		a.transform.position = new Vector3 (1f, 0f, 0f);
		var b = new GameObject ("B");
		b.transform.position = new Vector3 (3f, 0f, 0f);
		b.AddComponent<ConstantID> ().constantID = 77;
		var check = ScriptableObject.CreateInstance<ActionCheckClosest> ();
		check.origin.Object = origin;
		check.objectA.Object = a;
		check.objectB.ConstantID = 77;
		Assert.Equal (0, RunBranch (check));

		a.transform.position = new Vector3 (-4f, 0f, 0f);
		Assert.Equal (1, RunBranch (check));

		// A missing object loses; A is checked first.
		check.objectB = new ConstantGameObject ();
		Assert.Equal (0, RunBranch (check));
		check.objectA = new ConstantGameObject ();
		Assert.Equal (1, RunBranch (check));
	}

	[Fact]
	public void J_CallScript ()
	{
		var moon = new GameObject ("Moon").AddComponent<MoonSymbolDates> ();
		moon.FullMoon = "F";
		moon.NewMoon = "N";
		moon.Dates = new[] { new MoonSymbol { Date = "12", Symbol = MoonSymbol.MoonSymbolType.FullMoon } };
		var call = ScriptableObject.CreateInstance<ActionCallScript> ();
		call.ScriptObject = moon.gameObject;
		call.ScriptName = "MoonSymbolDates";
		call.ScriptTypeFullName = "MoonSymbolDates";
		call.MethodName = "GetSymbolForDate";
		call.CallParameters.Add (new CallParameter { LinkedParameterID = 1, LocalParameter = new ActionParameter (0) { parameterType = ParameterType.String } });
		call.ReturnValueParameterID = 5;
		var list = MakeList ("Calendar", call);
		list.useParameters = true;
		list.parameters.Add (new ActionParameter (1) { parameterType = ParameterType.String, stringValue = "12" });
		list.parameters.Add (new ActionParameter (5) { parameterType = ParameterType.String });
		list.Interact ();
		Assert.Equal ("F", list.GetParameter (5).stringValue);

		var log = CaptureLog ();
		call.MethodName = "NoSuchMethod";
		list.Interact ();
		Assert.Single (log, l => l.StartsWith ("Calling MoonSymbolDates.NoSuchMethod threw"));
	}

	[Fact]
	public void J_SpriteSet ()
	{
		var door = new GameObject ("Door");
		var renderer = door.AddComponent<SpriteRenderer> ();
		var tint = door.AddComponent<FollowTintMap> ();
		var open = MakeSprite ("DoorOpen");
		var set = ScriptableObject.CreateInstance<ActionSetSprite> ();
		set.spriteRendererOb = door;
		set.sprite = open;
		var flip = ScriptableObject.CreateInstance<ActionSetSprite> ();
		flip.spriteRendererOb = door;
		flip.changeType = SpriteChangeType.FlipSprite;
		flip.flipX = true;
		var color = ScriptableObject.CreateInstance<ActionSetSpriteColor> ();
		color.tintObj = door;
		color.tintColor = new Color (1f, 0f, 0f, 1f);
		MakeList ("Open", set, flip, color).Interact ();

		Assert.Same (open, renderer.sprite);
		Assert.True (renderer.flipX);
		Assert.False (renderer.flipY);
		Assert.Equal (new Color (1f, 0f, 0f, 1f), renderer.color);
		Assert.False (tint.enabled);

		// Without a sprite renderer the UI Image is tinted.
		var icon = new GameObject ("Icon");
		var image = icon.AddComponent<UnityEngine.UI.Image> ();
		color.tintObj = icon;
		MakeList ("Tint", color).Interact ();
		Assert.Equal (new Color (1f, 0f, 0f, 1f), image.color);
	}

	[Fact]
	public void J_ConstantRefs ()
	{
		var link = new ConstantGameObject ();
		Assert.False (link.HasConnection);
		Assert.Equal ("", link.Name);

		var first = new GameObject ("First");
		first.AddComponent<ConstantID> ().constantID = 12;
		link.ConstantID = 12;
		Assert.True (link.HasConnection);
		Assert.Same (first, link.LoadRuntime ());
		// The result is cached until forced.
		first.GetComponent<ConstantID> ().constantID = 13;
		var second = new GameObject ("Second");
		second.AddComponent<ConstantID> ().constantID = 12;
		Assert.Same (first, link.LoadRuntime ());
		Assert.Same (second, link.LoadRuntime (null, true));

		// A parameter wins over the other links.
		var parameters = new List<ActionParameter> { new ActionParameter (3) { parameterType = ParameterType.GameObject, gameObject = first } };
		var component = new ConstantComponent<Transform> { ConstantID = 12, ParameterID = 3 };
		Assert.Same (first.transform, component.LoadRuntime (parameters));
	}

	[Fact]
	public void J_EnvBranch ()
	{
		Assert.Equal (2, RunBranch (ScriptableObject.CreateInstance<ActionCheckControllerType> (), 3));
		ReInput.Host.ConnectJoystick ("Wireless Controller", new Guid ("cd9718bf-a87a-44bc-8716-60a0def28a9f"));
		Assert.Equal (0, RunBranch (ScriptableObject.CreateInstance<ActionCheckControllerType> (), 3));
		ReInput.Host.ConnectJoystick ("Pro Controller", new Guid ("7bf3154b-9db8-4d52-950f-cd0eed8a5819"));
		Assert.Equal (1, RunBranch (ScriptableObject.CreateInstance<ActionCheckControllerType> (), 3));

		var input = ScriptableObject.CreateInstance<ActionInputMethodCheck> ();
		Assert.Equal (0, RunBranch (input, 3));
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		Assert.Equal (1, RunBranch (input, 3));
		KickStarter.settingsManager.inputMethod = InputMethod.TouchScreen;
		Assert.Equal (2, RunBranch (input, 3));

		KickStarter.speechManager.languages = new List<string> { "English", "German" };
		var language = ScriptableObject.CreateInstance<ActionLanguageCheck> ();
		language.expectedLanguageName = "german";
		Assert.Equal (1, RunBranch (language));
		Options.SetLanguage (1);
		Assert.Equal (0, RunBranch (language));
	}

	[Fact]
	public void J_CheckCharAnim ()
	{
		var kathy = new GameObject ("Kathy").AddComponent<NPC> ();
		var body = new GameObject ("Body");
		body.transform.SetParent (kathy.transform);
		body.AddComponent<SpriteAnim> ().Play (new AnimationClip { name = "Walk" });
		var check = ScriptableObject.CreateInstance<ActionCheckAnimation> ();
		check.animChar = kathy;
		check.animationName = "Walk";
		Assert.Equal (0, RunBranch (check));
		check.animationName = "Run";
		Assert.Equal (1, RunBranch (check));

		// The state name may come from a parameter.
		check.stateParameterID = 4;
		var parameters = new List<ActionParameter> { new ActionParameter (4) { parameterType = ParameterType.String, stringValue = "Walk" } };
		Assert.Equal (0, RunBranch (check, 2, parameters));
	}

	[Fact]
	public void J_HotspotActionCheck ()
	{
		var door = new GameObject ("Door").AddComponent<Hotspot> ();
		door.useButtons.Add (new AC.Button { playerAction = PlayerAction.WalkTo });
		door.invButtons.Add (new AC.Button { playerAction = PlayerAction.TurnToFace });
		door.unhandledInvButton = new AC.Button { playerAction = PlayerAction.WalkToMarker };
		var check = ScriptableObject.CreateInstance<ActionHotspotCheckPlayerAction> ();
		check.hotspot = door;
		Assert.Equal (2, RunBranch (check, 4));
		check.interactionType = InteractionType.Inventory;
		Assert.Equal (1, RunBranch (check, 4));
		check.invID = 1;
		Assert.Equal (3, RunBranch (check, 4));
		check.interactionType = InteractionType.Examine;
		Assert.Equal (0, RunBranch (check, 4));
	}

	[Fact]
	public void J_InvRelabel ()
	{
		KickStarter.inventoryManager.items.Add (new InvItem (4, "Rusty thing"));
		KickStarter.runtimeInventory.Add (4);
		var item = KickStarter.runtimeInventory.GetItem (4);
		item.ForceAltLabelUntilSettingNextLineID = true;
		var relabel = ActionInventoryRelabel.CreateNew_Relabel (4, "Key");
		relabel.newLabelLineID = 31;
		MakeList ("Relabel", relabel).Interact ();

		Assert.Equal ("Key", item.altLabel);
		Assert.Equal (31, item.lineID);
		Assert.False (item.ForceAltLabelUntilSettingNextLineID);
	}

	[Fact]
	public void J_HotspotIcon ()
	{
		var door = new GameObject ("Door");
		var hotspot = door.AddComponent<Hotspot> ();
		door.AddComponent<ConstantID> ().constantID = 8;
		var icon = ScriptableObject.CreateInstance<ActionSetHotspotIcon> ();
		icon.constantID = 8;
		icon.icon = MakeSprite ("Knock");
		MakeList ("Icon", icon).Interact ();

		Assert.Same (icon.icon, hotspot.customControllerIcon);
	}

	[Fact]
	public void J_CursorOverride ()
	{
		var toggle = ScriptableObject.CreateInstance<ActionToggleCursorOverride> ();
		MakeList ("Cursor", toggle).Interact ();
		Assert.False (KickStarter.playerMenus.CursorOverridesEnabled);

		toggle.overridesActive.parameterID = 2;
		var list = MakeList ("Cursor", toggle);
		list.useParameters = true;
		list.parameters.Add (new ActionParameter (2) { parameterType = ParameterType.Boolean, intValue = 1 });
		list.Interact ();
		Assert.True (KickStarter.playerMenus.CursorOverridesEnabled);
	}

	[Fact]
	public void J_WaitableScript ()
	{
		var panel = new GameObject ("Panel");
		panel.SetActive (false);
		panel.AddComponent<CanvasFader> ().FadeTime = 1f;
		var fadeIn = panel.AddComponent<CanvasFadeIn> ();
		panel.SetActive (true);
		Engine.Frame ();
		var group = panel.GetComponent<CanvasGroup> ();
		group.alpha = 0f;
		var run = ScriptableObject.CreateInstance<ActionRunWaitableScript> ();
		run.WaitableScript = fadeIn;
		run.willWait.Value = true;
		var hits = new List<int> ();
		var after = ScriptableObject.CreateInstance<Mark> ();
		after.Hits = hits;
		var list = MakeList ("FadeIn", run, after);

		list.Interact ();
		Engine.Frames (30, 0.02f);
		Assert.Empty (hits);
		Assert.InRange (group.alpha, 0.4f, 0.8f);
		Engine.Frames (30, 0.02f);
		Assert.Equal (1f, group.alpha);
		Assert.Single (hits);

		// Skipped, the fade ends at once.
		group.alpha = 0f;
		list.Interact ();
		list.Skip ();
		Assert.Equal (1f, group.alpha);
	}

	[Fact]
	public void J_MenuLabel ()
	{
		KickStarter.variablesManager.vars.Add (new GVar (7) { type = VariableType.Integer, val = 3 });
		var canvas = new GameObject ("HudCanvas", typeof (RectTransform)).AddComponent<Canvas> ();
		var text = new GameObject ("Day", typeof (RectTransform)).AddComponent<UnityEngine.UI.Text> ();
		text.transform.SetParent (canvas.transform);
		var label = ScriptableObject.CreateInstance<MenuLabel> ();
		label.title = "Day";
		var menu = ScriptableObject.CreateInstance<Menu> ();
		menu.title = "Hud";
		menu.canvas = canvas;
		menu.elements.Add (label);
		KickStarter.menuManager.menus.Add (menu);
		menu.TurnOn (false);
		var set = ScriptableObject.CreateInstance<ActionSetMenuLabel> ();
		set.menuName = "Hud";
		set.elementName = "Day";
		set.label = "Day {0}";
		set.formatCount = 1;
		set.formatFromVariable[0] = true;
		set.formatVariableID[0] = 7;
		MakeList ("Label", set).Interact ();

		Assert.Equal ("3", label.labelVariables[0]);
		Assert.Equal ("Day 3", text.text);

		var log = CaptureLog ();
		set.formatVariableID[0] = 99;
		MakeList ("Label", set).Interact ();
		Assert.Equal (new[] { "Global Variable for formatting with id 99 not found." }, log);
		Assert.Equal ("Day ", text.text);
	}

	[Fact]
	public void J_StopIdle ()
	{
		var kathy = new GameObject ("Kathy").AddComponent<NPC> ();
		var engine = kathy.GetAnimEngine ();
		engine.exitIdleDuration = 0.5f;
		engine.PlayEntryIdle (true);
		engine.SkipToEntryIdleEnd (true);
		var stop = ScriptableObject.CreateInstance<ActionStopIdle> ();
		stop.character = kathy;
		stop.willWait.Value = true;
		var hits = new List<int> ();
		var after = ScriptableObject.CreateInstance<Mark> ();
		after.Hits = hits;
		var list = MakeList ("Stop", stop, after);

		list.Interact ();
		Assert.True (engine.IsExitingIdle ());
		Engine.Frames (10, 0.02f);
		Assert.Empty (hits);
		Engine.Frames (40, 0.02f);
		Assert.False (engine.IsExitingIdle ());
		Assert.Single (hits);

		// Not idle: nothing to stop.
		list.Interact ();
		Assert.Equal (2, hits.Count);
	}

	[Fact]
	public void J_SpriteWatch ()
	{
		var body = new GameObject ("Andrea");
		var renderer = body.AddComponent<SpriteRenderer> ();
		var animator = body.AddComponent<Animator> ();
		var s0 = MakeSprite ("Wind0");
		var s1 = MakeSprite ("Wind1");
		renderer.sprite = s1;
		var check = ScriptableObject.CreateInstance<ActionCheckSprite> ();
		check.renderObj = body;
		check.lSprites = new List<Sprite> { s0, s1 };
		Assert.Equal (0, RunBranch (check));
		check.lSprites = new List<Sprite> { s0 };
		Assert.Equal (1, RunBranch (check));

		var multiple = ScriptableObject.CreateInstance<ActionWaitUntilAtSpriteMultiple> ();
		multiple.renderObj = body;
		multiple.lSprites = new List<Sprite> { s0, s1 };
		Assert.Equal (1, RunBranch (multiple));

		// The wait holds while the animation runs and another sprite shows.
		var hits = new List<int> ();
		var after = ScriptableObject.CreateInstance<Mark> ();
		after.Hits = hits;
		var wait = ScriptableObject.CreateInstance<ActionWaitUntilAtSprite> ();
		wait.renderObj = body;
		wait.lSprites = new List<Sprite> { s0 };
		wait.WaitIfNoAnimIsRunning = true;
		MakeList ("Wait", wait, after).Interact ();
		Engine.Frames (10);
		Assert.Empty (hits);
		renderer.sprite = s0;
		Engine.Frames (10);
		Assert.Single (hits);
	}

	[Fact (Skip = "stub fault: MenuLabel.SetColor (faults.md)")]
	public void J_MenuLabel_SetsTheColour ()
	{
		var canvas = new GameObject ("HudCanvas", typeof (RectTransform)).AddComponent<Canvas> ();
		var text = new GameObject ("Day", typeof (RectTransform)).AddComponent<UnityEngine.UI.Text> ();
		text.transform.SetParent (canvas.transform);
		var label = ScriptableObject.CreateInstance<MenuLabel> ();
		label.title = "Day";
		var menu = ScriptableObject.CreateInstance<Menu> ();
		menu.title = "Hud";
		menu.canvas = canvas;
		menu.elements.Add (label);
		KickStarter.menuManager.menus.Add (menu);
		menu.TurnOn (false);
		var set = ScriptableObject.CreateInstance<ActionSetMenuLabel> ();
		set.menuName = "Hud";
		set.elementName = "Day";
		set.label = "Night";
		set.changeColor = true;
		set.newColor = new Color (1f, 0f, 0f, 1f);
		MakeList ("Label", set).Interact ();

		Assert.Equal ("Night", text.text);
		Assert.Equal (new Color (1f, 0f, 0f, 1f), text.color);
	}

	[Fact]
	public void J_Footsteps ()
	{
		string folder = Path.Combine (Application.streamingAssetsPath, "tests-a-footsteps");
		Directory.CreateDirectory (folder);
		File.WriteAllBytes (Path.Combine (folder, "wood1.ogg"), new byte[16]);
		var collection = ScriptableObject.CreateInstance<FootstepSoundsCollection> ();
		var wood = ScriptableObject.CreateInstance<FootstepSoundsData> ();
		wood.GroundType = GroundType.Wood;
		wood.SoundFilenames = new[] { "wood1" };
		var outdoors = ScriptableObject.CreateInstance<FootstepSoundsData> ();
		outdoors.GroundType = GroundType.WoodOutdoors;
		outdoors.SoundFilenames = new string[0];
		collection.FootstepSounds = new List<FootstepSoundsData> { outdoors, wood };
		try
		{
			Footsteps.ReadFootsteps (collection, null, AssetBundle.LoadFromFile (folder));
			var kathy = new GameObject ("Kathy").AddComponent<NPC> ();
			var feet = new GameObject ("Feet");
			feet.transform.SetParent (kathy.transform);
			var sounds = feet.AddComponent<FootstepSounds> ();
			var reverb = feet.AddComponent<AudioReverbFilter> ();
			var step = ScriptableObject.CreateInstance<ActionSetFootstep> ();
			step.m_Char = kathy;
			step.groundType = GroundType.Wood;
			step.reverbPreset = AudioReverbPreset.Cave;
			MakeList ("Floor", step).Interact ();

			Assert.Equal ("wood1", Assert.Single (sounds.footstepSounds).name);
			Assert.Equal (AudioReverbPreset.Cave, reverb.reverbPreset);
		}
		finally
		{
			// Leaves the footsteps unloaded for other tests.
			var empty = ScriptableObject.CreateInstance<FootstepSoundsCollection> ();
			empty.FootstepSounds = new List<FootstepSoundsData> ();
			Footsteps.ReadFootsteps (empty, null, null);
			Directory.Delete (folder, true);
		}
	}

	[Fact]
	public void J_SoundVolume ()
	{
		var speaker = new GameObject ("Speaker");
		var source = speaker.AddComponent<AudioSource> ();
		var sound = speaker.AddComponent<Sound> ();
		var play = ScriptableObject.CreateInstance<ActionSoundExt> ();
		play.soundObject = sound;
		play.audioClip = AudioClip.Create ("PickupItem", 44100, 1, 44100, false);
		play.loop = true;
		MakeList ("Pickup", play).Interact ();
		Assert.Equal (2.5f, sound.relativeVolume);
		Assert.Same (play.audioClip, source.clip);
		Assert.True (source.isPlaying);
		Assert.True (source.loop);

		// A fade out that is waited for holds the list for its length.
		var fade = ScriptableObject.CreateInstance<ActionSoundExt> ();
		fade.soundObject = sound;
		fade.soundAction = SoundAction.FadeOut;
		fade.fadeTime = 2f;
		fade.willWait.Value = true;
		var hits = new List<int> ();
		var after = ScriptableObject.CreateInstance<Mark> ();
		after.Hits = hits;
		MakeList ("Fade", fade, after).Interact ();
		Engine.Frames (10, 0.15f);
		Assert.Empty (hits);
		Engine.Frames (5, 0.15f);
		Assert.Single (hits);
		Assert.False (source.isPlaying);
	}

	[Fact]
	public void J_SpriteAnim ()
	{
		var lamp = new GameObject ("Lamp");
		var anim = lamp.AddComponent<SpriteAnim> ();
		var renderer = lamp.AddComponent<SpriteRenderer> ();
		var play = ScriptableObject.CreateInstance<ActionPlayAnim> ();
		play.spriteAnimator = anim;
		play.clip = new AnimationClip { name = "Flicker" };
		play.waitBefore = 0.5f;
		var hits = new List<int> ();
		var after = ScriptableObject.CreateInstance<Mark> ();
		after.Hits = hits;
		MakeList ("Flicker", play, after).Interact ();

		Engine.Frames (5, 0.05f);
		Assert.Null (anim.CurrentClip);
		Engine.Frames (10, 0.05f);
		Assert.Same (play.clip, anim.CurrentClip);
		Assert.Single (hits);

		var stop = ScriptableObject.CreateInstance<ActionStopLoopAnim> ();
		stop.spriteAnimator = anim;
		MakeList ("Stop", stop).Interact ();
		Assert.Null (anim.CurrentClip);

		// A manual sprite is shown instead of a clip.
		play.waitBefore = 0f;
		play.manualSprite = MakeSprite ("LampOff");
		MakeList ("Off", play).Interact ();
		Assert.Same (play.manualSprite, renderer.sprite);
	}

	[Fact]
	public void J_DebugWalk ()
	{
		var kathy = new GameObject ("Kathy").AddComponent<AC.Player> ();
		var debug = new GameObject ("DebugWalk").AddComponent<DebugWalkBetweenPoints> ();
		debug.markerA = new GameObject ("A").transform;
		debug.markerA.position = new Vector3 (-1f, 0f, 0f);
		debug.markerQ = new GameObject ("Q").transform;
		debug.markerQ.position = new Vector3 (1f, 0f, 0f);

		Engine.SetKey (KeyCode.Q, true);
		Engine.Frame ();
		Engine.SetKey (KeyCode.Q, false);
		Assert.True (Engine.RunUntil (() => kathy.transform.position == new Vector3 (1f, 0f, 0f), 300));
		Engine.SetKey (KeyCode.A, true);
		Engine.Frame ();
		Engine.SetKey (KeyCode.A, false);
		Assert.True (Engine.RunUntil (() => kathy.transform.position == new Vector3 (-1f, 0f, 0f), 300));
	}

	[Fact]
	public void J_NavValidator ()
	{
		var floor = new GameObject ("NavMesh");
		floor.AddComponent<PolygonCollider2D> ().points = new[] { new Vector2 (-5f, -5f), new Vector2 (5f, -5f), new Vector2 (5f, 5f), new Vector2 (-5f, 5f) };
		var navMesh = floor.AddComponent<NavigationMesh> ();
		var hole = new GameObject ("Table").AddComponent<PolygonCollider2D> ();
		hole.points = new[] { new Vector2 (1f, -1f), new Vector2 (1f, 1f), new Vector2 (3f, 1f), new Vector2 (3f, -1f) };
		navMesh.AddHole (hole);
		var rug = new GameObject ("Rug").AddComponent<PolygonCollider2D> ();
		rug.points = new[] { new Vector2 (-3f, -1f), new Vector2 (-3f, 1f), new Vector2 (-1f, 1f), new Vector2 (-1f, -1f) };
		rug.gameObject.AddComponent<AdditiveHole> ();
		navMesh.AddHole (rug);

		// Into a hole: stop where the path crosses its edge, slid 0.2 along it.
		Vector3 valid = ControllerNavigationValidator.GetValidNavMeshPosition (navMesh, new Vector3 (0.5f, 0f, 0f), new Vector3 (1.5f, 0.5f, 0f));
		Assert.Equal (1f, valid.x, 3);
		Assert.Equal (0.25f + 0.2f / (float) Math.Sqrt (5.0), valid.y, 3);
		// Too far from the edge: stay put.
		Assert.Equal (new Vector3 (-0.5f, 0f, 0f), ControllerNavigationValidator.GetValidNavMeshPosition (navMesh, new Vector3 (-0.5f, 0f, 0f), new Vector3 (2f, 0f, 0f)));
		// An additive hole is walkable.
		Assert.Equal (new Vector3 (-2f, 0f, 0f), ControllerNavigationValidator.GetValidNavMeshPosition (navMesh, Vector3.zero, new Vector3 (-2f, 0f, 0f)));
		// Off the mesh: the closest point on it.
		Assert.Equal (5f, ControllerNavigationValidator.GetValidNavMeshPosition (navMesh, Vector3.zero, new Vector3 (7f, 0f, 0f)).x, 2);
	}

	[Fact]
	public void J_UseItemInHotspot ()
	{
		for (int i = 0; i < 4; i++)
		{
			KickStarter.inventoryManager.items.Add (new InvItem (10 + i, "Item" + i) { binID = i == 0 ? 0 : 1 });
		}
		var canvas = new GameObject ("HotspotCanvas", typeof (RectTransform)).AddComponent<Canvas> ();
		var label = ScriptableObject.CreateInstance<Menu> ();
		label.title = "Hotspot_MUSTBELAST";
		label.canvas = canvas;
		KickStarter.menuManager.menus.Add (label);
		label.TurnOn (false);
		var shelf = new GameObject ("Shelf");
		shelf.SetActive (false);
		shelf.AddComponent<ItemInHotspot> ().itemID = 2;
		var hotspot = shelf.AddComponent<Hotspot> ();
		shelf.SetActive (true);
		var use = ScriptableObject.CreateInstance<ActionUseInvInPlace> ();
		use.hotspot = hotspot;
		MakeList ("Take", use).Interact ();

		Engine.Frames (5, 0.02f);
		Assert.Null (KickStarter.runtimeInventory.SelectedItem);
		Engine.Frames (10, 0.02f);
		// The third item of category 1.
		Assert.Equal (13, KickStarter.runtimeInventory.SelectedItem.id);
		Assert.Equal (SelectItemMode.Use, KickStarter.runtimeInventory.SelectItemMode);
		Assert.False (hotspot.IsOn ());
		Assert.False (label.IsEnabled ());

		// Putting the item back turns the hotspot on again.
		KickStarter.runtimeInventory.SetNull ();
		Assert.True (hotspot.IsOn ());
	}

	[Fact]
	public void J_Narration ()
	{
		new GameObject ("Kathy").AddComponent<AC.Player> ();
		var canvas = new GameObject ("NarrationCanvas", typeof (RectTransform)).AddComponent<Canvas> ();
		var menu = ScriptableObject.CreateInstance<Menu> ();
		menu.title = "Narration";
		menu.canvas = canvas;
		menu.fadeSpeed = 0.5f;
		KickStarter.menuManager.menus.Add (menu);
		var spoken = new List<string> ();
		KickStarter.eventManager.OnStartSpeech += (speech, speaker, text, lineID) => spoken.Add ((speaker == null ? "" : speaker.name) + text);
		var narration = ScriptableObject.CreateInstance<ActionNarration> ();
		narration.Lines.Add (new ActionNarration.NarrationLine { Text = "Long ago." });
		narration.Lines.Add (new ActionNarration.NarrationLine { Text = "The end." });
		var list = MakeList ("Intro", narration);

		list.Interact ();
		Engine.Frames (30);
		Assert.True (menu.IsEnabled ());
		Assert.Empty (spoken);
		Assert.True (Engine.RunUntil (() => !list.AreActionsRunning (), 900));
		Assert.Equal (new[] { "Long ago.", "The end." }, spoken);
		Assert.True (menu.IsOff ());

		// Skipped: the menu goes and the line stops.
		list.Interact ();
		Assert.True (Engine.RunUntil (() => spoken.Count == 3, 300));
		list.Skip ();
		Assert.True (menu.IsOff ());
		Assert.Null (KickStarter.dialog.GetLatestSpeech ());
	}

	[Fact]
	public void J_SpeechMultiple ()
	{
		var kathy = new GameObject ("Kathy").AddComponent<NPC> ();
		var andrea = new GameObject ("Andrea").AddComponent<NPC> ();
		var spoken = new List<string> ();
		KickStarter.eventManager.OnStartSpeech += (speech, speaker, text, lineID) => spoken.Add (speaker.name + ": " + text);
		var talk = ScriptableObject.CreateInstance<ActionSpeechMultiple> ();
		talk.nLines = 2;
		talk.speaker[0] = kathy;
		talk.messageText[0] = "Who's there?";
		talk.lWaitTimes[0] = 0.5f;
		talk.speaker[1] = andrea;
		talk.messageText[1] = "Me.";
		var hits = new List<int> ();
		var after = ScriptableObject.CreateInstance<Mark> ();
		after.Hits = hits;
		var list = MakeList ("Talk", talk, after);

		list.Interact ();
		Assert.Equal (new[] { "Kathy: Who's there?" }, spoken);
		// The second line waits for the first to end, then half a second.
		Assert.True (Engine.RunUntil (() => KickStarter.dialog.GetLatestSpeech () == null, 600));
		Engine.Frames (20);
		Assert.Single (spoken);
		Assert.True (Engine.RunUntil (() => spoken.Count == 2, 60));
		Assert.Equal ("Andrea: Me.", spoken[1]);
		Assert.True (Engine.RunUntil (() => hits.Count == 1, 600));
	}

	[Fact]
	public void J_DialogueOptions ()
	{
		var kathy = new GameObject ("Kathy").AddComponent<NPC> ();
		var conversation = new GameObject ("DefaultConversation").AddComponent<Conversation> ();
		for (int i = 1; i <= 6; i++)
		{
			conversation.options.Add (new ButtonDialog (i, "Option" + i));
		}
		var canvas = new GameObject ("ConversationCanvas", typeof (RectTransform)).AddComponent<Canvas> ();
		var menu = ScriptableObject.CreateInstance<Menu> ();
		menu.title = "Conversation";
		menu.canvas = canvas;
		KickStarter.menuManager.menus.Add (menu);
		var spoken = new List<string> ();
		KickStarter.eventManager.OnStartSpeech += (speech, speaker, text, lineID) => spoken.Add (speaker.name + ": " + text);
		var dialogue = ScriptableObject.CreateInstance<ActionSimpleDialogue> ();
		dialogue.speaker = kathy;
		dialogue.lMessageTexts[0] = "Hello.";
		dialogue.lMessageTexts[1] = "Goodbye.";
		var hits = new List<int> ();
		var list = MakeList ("Talk", dialogue);
		dialogue.endings.Clear ();
		for (int i = 0; i < 2; i++)
		{
			var mark = ScriptableObject.CreateInstance<Mark> ();
			mark.N = i;
			mark.Hits = hits;
			mark.endAction = ResultAction.Stop;
			list.actions.Add (mark);
			dialogue.endings.Add (new ActionEnd (mark, list.actions));
		}

		list.Interact ();
		Engine.Frames (30);
		Assert.True (conversation.IsActive ());
		Assert.Equal (GameState.DialogOptions, KickStarter.stateHandler.gameState);
		Assert.True (menu.IsEnabled ());
		Assert.Equal ("Goodbye.", conversation.options[1].label);
		Assert.Equal (new[] { true, true, false, false, false, false }, conversation.options.ConvertAll (o => o.isOn));

		conversation.RunOption (1);
		Engine.Frames (10);
		Assert.Equal (new[] { "Kathy: Goodbye." }, spoken);
		Assert.NotEqual (GameState.DialogOptions, KickStarter.stateHandler.gameState);
		Assert.False (menu.IsEnabled ());
		Assert.True (Engine.RunUntil (() => hits.Count == 1, 600));
		Assert.Equal (1, hits[0]);
	}
}
