// Jobs of ../shared/jobs/part0.md (from its end backward; the AC Actions run through the AC stand-in's ActionList runner).
using System;
using System.Collections;
using System.Collections.Generic;
using AC;
using UnityEngine;
using Xunit;

public class Part0ActionsTests : EngineTest
{
	/// <summary>
	/// Makes an empty object at a world position, optionally under a parent; the light helpers use
	/// it for depth markers, which then move with the light.
	/// </summary>
	static Transform MakePoint (string name, Vector3 position, Transform parent = null)
	{
		var t = new GameObject (name).transform;
		t.SetParent (parent);
		t.position = position;
		return t;
	}

	// A light whose depth range runs from its midpoint (1 above the origin) down to its front edge at the origin.
	static CliffLight MakeLight (string name, Vector3 position, bool spot)
	{
		var light = new GameObject (name).AddComponent<CliffLight> ();
		light.transform.position = position;
		light.isSpotLight = spot;
		// Inner and outer angles of 30 and 60 are what the spot tests reckon with: the inner-angle
		// array holds 30 degrees in radians, and a way 45 degrees off the axis lies past the outer
		// half-angle.
		light.spotAngleInner = 30f;
		light.spotAngleOuter = 60f;
		// The markers take the light's x but fixed heights of 1, 0 and 2, whatever the light's own
		// height; as children they move with the light afterwards.
		light.midpoint = MakePoint ("Mid", new Vector3 (position.x, 1f, 0f), light.transform);
		light.frontEdge = MakePoint ("Front", new Vector3 (position.x, 0f, 0f), light.transform);
		light.backEdge = MakePoint ("Back", new Vector3 (position.x, 2f, 0f), light.transform);
		return light;
	}

	/// <summary>
	/// Builds an axis-aligned rectangle from corner (x0, y0) to (x1, y1), its points going round
	/// counter-clockwise when x0 &lt; x1 and y0 &lt; y1, which every call in this file keeps.
	/// </summary>
	static PolygonCollider2D MakePolygon (string name, float x0, float y0, float x1, float y1)
	{
		var poly = new GameObject (name).AddComponent<PolygonCollider2D> ();
		poly.points = new[] { new Vector2 (x0, y0), new Vector2 (x1, y0), new Vector2 (x1, y1), new Vector2 (x0, y1) };
		return poly;
	}

	// A character with its sprite on a child, animated by a SpriteAnim.
	static NPC MakeChar (string name, out PowerTools.SpriteAnim anim)
	{
		var character = new GameObject (name).AddComponent<NPC> ();
		var sprite = new GameObject ("Sprite");
		sprite.transform.SetParent (character.transform);
		sprite.AddComponent<SpriteRenderer> ();
		// The out parameter hands back the animator on the child, from which the callers fetch the
		// SpriteRenderer whose flipX they check.
		anim = sprite.AddComponent<PowerTools.SpriteAnim> ();
		return character;
	}

	// A menu on its own canvas whose element's UI object (named after it) carries the given components.
	static Menu MakeMenuWith (string title, MenuElement element, params Type[] ui)
	{
		// The canvas object gets a RectTransform so the element's UI object, parented to it by
		// AddUI, sits in a UI hierarchy; AddUI also gives the element its own title again.
		var menu = NewMenu (title, new GameObject (title + "Canvas", typeof (RectTransform)).AddComponent<Canvas> ());
		AddUI (menu, element, element.title, ui);
		return menu;
	}

	// The lines spoken from now on, as "speaker: text" (no speaker: narration), with the time each started.
	static List<(string line, float at)> Said ()
	{
		var said = new List<(string, float)> ();
		// Records each line as its speech starts, so the returned list fills while the test steps
		// frames; a null speaker gives an empty name, which is why narration reads ": text".
		KickStarter.eventManager.OnStartSpeech += (speech, who, text, id) => said.Add (((who != null ? who.name : "") + ": " + text, Time.time));
		return said;
	}

	[Fact]
	public void J_DynamicLightShadow ()
	{
		// A point light 2.5 straight above the origin and a spot light 10 to the right; the
		// character sits at the origin.
		var near = MakeLight ("Near", new Vector3 (0f, 2.5f, 0f), false);
		var far = MakeLight ("Far", new Vector3 (10f, 0f, 0f), true);
		var kathy = new GameObject ("Kathy");
		var body = new GameObject ("Body").AddComponent<SpriteRenderer> ();
		body.transform.SetParent (kathy.transform);
		body.sprite = MakeSprite ("Kathy_Idle_D");
		var basic = new Material (Shader.Find ("Sprites/Default"));
		body.sharedMaterial = basic;
		var lit = new Material (Shader.Find ("Lit"));
		var shadow = new GameObject ("Shadow").AddComponent<SpriteRenderer> ();
		shadow.transform.SetParent (kathy.transform);
		// The object is inactive while the lighting and shadow components are added, so Unity
		// holds back their Awake and OnEnable until the renderer, material and shadow fields are
		// set and the object is activated again.
		kathy.SetActive (false);
		var lighting = kathy.AddComponent<DynamicLighting> ();
		lighting.characterRenderer = body;
		lighting.DynamicLightMaterial = lit;
		var shade = kathy.AddComponent<DynamicShadow> ();
		shade.characterRenderer = body;
		shade.characterShadow = shadow;
		kathy.SetActive (true);
		// One frame lets the components read both lights and write their shader values.
		Engine.Frame ();

		// The body gets a new material instance: neither the plain sprite material it had nor the
		// lit material handed in is used as is.
		var used = body.sharedMaterial;
		Assert.NotSame (basic, used);
		Assert.NotSame (lit, used);
		Assert.Equal (2, used.GetInteger ("_LightsCount"));
		Assert.Equal ((Vector4)near.transform.position, used.GetVectorArray ("_LightPositions")[0]);
		// One inner angle per light in light order plus a third slot: 360 for the point light, the
		// spot's 30 degrees in radians, then 0.
		Assert.Equal (new[] { 360f, 30f * Mathf.Deg2Rad, 0f }, used.GetFloatArray ("_SpotAnglesInner"));

		// The near light, 2.5 away with size 5, at full shadow depth: 1 - 0.75; its midpoint is straight above, so the angle is half a turn.
		var m = shadow.material;
		// The shadow material sees the same two lights; index 0 is the near light.
		Assert.Equal (2, m.GetInteger ("_LightsCount"));
		Assert.Equal (0.25f, m.GetFloatArray ("_Distances")[0], 4);
		Assert.Equal (Mathf.PI, m.GetFloatArray ("_Angles")[0], 4);
		// 20 by 15 is the shadow size with no ShadowData set; the next test shows a per-sprite
		// size taking its place.
		Assert.Equal (new Vector2 (20f, 15f), new Vector2 (m.GetFloat ("_Width"), m.GetFloat ("_Height")));

		// With the sprite gone, the next frame clears the shadow width to 0.
		body.sprite = null;
		Engine.Frame ();
		Assert.Equal (0f, m.GetFloat ("_Width"));
	}

	[Fact]
	public void J_DynamicLightShadow_SpotAngleAndOverrides ()
	{
		var spot = MakeLight ("Spot", new Vector3 (0f, 2.5f, 0f), true);
		// Turned half a turn about z so that, as the assertions below expect, the origin lies
		// straight down its axis.
		spot.transform.rotation = Quaternion.Euler (0f, 0f, 180f);
		var kathy = new GameObject ("Kathy");
		var body = new GameObject ("Body").AddComponent<SpriteRenderer> ();
		body.transform.SetParent (kathy.transform);
		var idle = MakeSprite ("Kathy_Idle_D");
		body.sprite = idle;
		var shadow = new GameObject ("Shadow").AddComponent<SpriteRenderer> ();
		shadow.transform.SetParent (kathy.transform);
		// Shadow data: a general offset of (1, 0) plus, for the idle sprite only, a size of 8 by 4
		// and an offset of (2, 3).
		var data = ScriptableObject.CreateInstance<CharacterShadowData> ();
		data.GeneralOffset = new Vector2 (1f, 0f);
		data.Shadows.Add (new ShadowInfo { Sprite = idle, Size = new Vector2 (8f, 4f), Offset = new Vector2 (2f, 3f) });
		// Inactive again while DynamicShadow gets its fields, so ShadowData is in place before it
		// wakes.
		kathy.SetActive (false);
		var shade = kathy.AddComponent<DynamicShadow> ();
		shade.characterRenderer = body;
		shade.characterShadow = shadow;
		shade.ShadowData = data;
		kathy.SetActive (true);
		// Flipped after activation; the first frame sees the flip and mirrors the offset's x.
		body.flipX = true;
		Engine.Frame ();

		// Straight down the spot's axis: fully inside the inner cone.
		var m = shadow.material;
		Assert.Equal (0.25f, m.GetFloatArray ("_Distances")[0], 4);
		// The width comes from the idle sprite's entry, 8, not the default 20.
		Assert.Equal (8f, m.GetFloat ("_Width"));
		// The offsets add to (1, 0) + (2, 3) = (3, 3), and the flipped sprite turns x negative,
		// giving (-3, 3, 0).
		Assert.Equal (new Vector3 (-3f, 3f, 0f), shadow.transform.localPosition);

		// 45 degrees off the axis: past the outer half-angle of 30, so no shadow.
		kathy.transform.position = new Vector3 (2.5f, 0f, 0f);
		Engine.Frame ();
		// A distance of 1 is what the shadow gets outside the cone, as 0.25 was full depth inside
		// it.
		Assert.Equal (1f, m.GetFloatArray ("_Distances")[0], 4);
	}

	[Fact]
	public void J_DebugWalk ()
	{
		// Sets up the engine's managers; the tests that run actions, menus or characters call it
		// first.
		KickStarter.CreateGameEngine ();
		var kathy = new GameObject ("Kathy").AddComponent<Player> ();
		var walk = new GameObject ("DebugWalk").AddComponent<DebugWalkBetweenPoints> ();
		// Marker A is where the A key sends the player, marker Q where the Q key does.
		walk.markerA = MakePoint ("A", new Vector3 (2f, 0f, 0f));
		walk.markerQ = MakePoint ("Q", new Vector3 (-1f, 1f, 0f));
		Engine.Frame ();

		// The key is held for one frame only; a single press starts the walk, which then carries
		// on without it.
		Engine.SetKey (KeyCode.A, true);
		Engine.Frame ();
		Engine.SetKey (KeyCode.A, false);
		Assert.Equal (CharState.Move, kathy.charState);
		// The walk must end in idle within RunUntil's limit for the test to pass.
		Assert.True (Engine.RunUntil (() => kathy.charState == CharState.Idle));
		// She stops exactly on the marker, not merely near it.
		Assert.Equal (new Vector3 (2f, 0f, 0f), kathy.transform.position);

		Engine.SetKey (KeyCode.Q, true);
		Engine.Frame ();
		Engine.SetKey (KeyCode.Q, false);
		Assert.True (Engine.RunUntil (() => kathy.charState == CharState.Idle));
		Assert.Equal (new Vector3 (-1f, 1f, 0f), kathy.transform.position);
	}

	[Fact]
	public void J_NavValidator ()
	{
		// A walkable square from -5 to 5; the table cuts a hole over 1..3 by -1..1, while the rug
		// over -3..-1 by -1..1 carries AdditiveHole and stays walkable.
		var mesh = MakePolygon ("NavMesh", -5f, -5f, 5f, 5f).gameObject.AddComponent<NavigationMesh> ();
		var hole = MakePolygon ("Table", 1f, -1f, 3f, 1f);
		var added = MakePolygon ("Rug", -3f, -1f, -1f, 1f);
		added.gameObject.AddComponent<AdditiveHole> ();
		mesh.AddHole (hole);
		mesh.AddHole (added);

		// Inside an added area: walkable, so unchanged.
		Assert.Equal (new Vector3 (-2f, 0.5f, 0f), ControllerNavigationValidator.GetValidNavMeshPosition (mesh, Vector3.zero, new Vector3 (-2f, 0.5f, 0f)));

		// Into the table from 0.5 to its left: stops where the way crosses its edge (1, 0.25), slid 0.2 × the way's share along the edge.
		var slid = ControllerNavigationValidator.GetValidNavMeshPosition (mesh, new Vector3 (0.5f, 0f, 0f), new Vector3 (1.5f, 0.5f, 0f));
		// Trace: the way runs from (0.5, 0) along (1, 0.5) and meets the table's left edge x = 1
		// halfway, at y 0.25; its y share is 0.5 / sqrt(1.25) = 1 / sqrt(5), so the slide adds 0.2
		// / sqrt(5), about 0.089.
		Assert.Equal (1f, slid.x, 4);
		Assert.Equal (0.25f + 0.2f / (float)Math.Sqrt (5.0), slid.y, 4);

		// The edge is more than 0.8 away: stay where it is.
		Assert.Equal (new Vector3 (-4f, 0f, 0f), ControllerNavigationValidator.GetValidNavMeshPosition (mesh, new Vector3 (-4f, 0f, 0f), new Vector3 (2f, 0f, 0f)));

		// No hole (an empty slot is passed over): the mesh's closest point.
		mesh.polygonColliderHoles.Add (null);
		// The null slot added above is now in the hole list; (7, 2) lies past the mesh's right
		// side, so the closest point is (5, 2).
		var outside = ControllerNavigationValidator.GetValidNavMeshPosition (mesh, Vector3.zero, new Vector3 (7f, 2f, 0f));
		Assert.Equal (5f, outside.x, 2);
		Assert.Equal (2f, outside.y, 4);
	}

	[Fact]
	public void J_ConstantRefs ()
	{
		KickStarter.CreateGameEngine ();
		var door = new GameObject ("Door");
		var gate = new GameObject ("Gate");
		// The gate carries ConstantID 55, so links can find it by number; the door has none.
		gate.AddComponent<ConstantID> ().constantID = 55;

		// A new link has no object: HasConnection is false and Name is empty.
		var link = new ConstantGameObject ();
		Assert.False (link.HasConnection);
		Assert.Equal ("", link.Name);
		link.Object = door;
		Assert.True (link.HasConnection);
		Assert.Same (door, link.LoadRuntime ());
		// After reassigning Object, Name still reads "Door" from the first object, while
		// LoadRuntime with its second argument true returns the new gate.
		link.Object = gate;
		Assert.Equal ("Door", link.Name);
		Assert.Same (gate, link.LoadRuntime (null, true));

		// A link holding only a ConstantID finds the gate by that number.
		var byId = new ConstantGameObject { ConstantID = 55 };
		Assert.Same (gate, byId.LoadRuntime ());
		var parameters = new List<ActionParameter> { new ActionParameter (2) { parameterType = ParameterType.GameObject, gameObject = door } };
		// With both set, the list parameter with ID 2 wins: the door comes back although
		// ConstantID 55 names the gate.
		Assert.Same (door, new ConstantGameObject { ParameterID = 2, ConstantID = 55 }.LoadRuntime (parameters));

		// A component link whose Object is reassigned reloads.
		var comp = new ConstantComponent<Transform> { Object = door.transform };
		// Unlike the GameObject link, the component link needs no second argument for the
		// reassigned object to load.
		Assert.Same (door.transform, comp.LoadRuntime ());
		comp.Object = gate.transform;
		Assert.Same (gate.transform, comp.LoadRuntime ());
	}

	[Fact]
	public void J_ConstantRefs_RunsAndStopsTheList ()
	{
		KickStarter.CreateGameEngine ();
		// With Seconds -1 the step keeps its list running, so IsRunning can be checked; Runs
		// counts how often the step is run.
		var step = ScriptableObject.CreateInstance<HoldFor> ();
		step.Seconds = -1f;
		var scene = MakeList ("Scene", step);
		var assetStep = ScriptableObject.CreateInstance<HoldFor> ();
		assetStep.Seconds = -1f;
		var asset = ScriptableObject.CreateInstance<ActionListAsset> ();
		asset.actions.Add (assetStep);
		var both = new ConstantActionList ();
		// An empty ConstantActionList has no list connected and loads null.
		Assert.False (both.HasConnectedAL);
		Assert.Null (both.LoadRuntime ());
		both.SceneAL.Object = scene;
		both.AssetAL.Object = asset;

		// The scene list wins for running.
		Assert.Same (scene, both.LoadRuntime ());
		// Run starts only the scene list: its step has run once, the asset's step not at all.
		both.Run ();
		Assert.True (both.IsRunning ());
		Assert.Equal (1, step.Runs);
		Assert.Equal (0, assetStep.Runs);
		// The asset is started directly; two frames then add two runs to the scene step, 1 + 2 =
		// 3, as its holding step is run again each frame.
		AdvGame.RunActionListAsset (asset);
		Engine.Frames (2);
		Assert.Equal (3, step.Runs);

		// Stop ends both.
		both.Stop ();
		Assert.False (both.IsRunning ());
		Assert.False (KickStarter.actionListAssetManager.IsListRunning (asset));
		// The asset step's count is taken after Stop, so the two frames below must leave both
		// counts where they are.
		int runs = assetStep.Runs;
		Engine.Frames (2);
		Assert.Equal (3, step.Runs);
		Assert.Equal (runs, assetStep.Runs);

		var assetOnly = new ConstantActionList ();
		assetOnly.AssetAL.Object = asset;
		// canRunMultipleInstances follows the asset only with no scene list connected: the
		// asset-only link reports true, the link with both false.
		asset.canRunMultipleInstances = true;
		Assert.True (assetOnly.canRunMultipleInstances);
		Assert.False (both.canRunMultipleInstances);
		assetOnly.Run ();
		Assert.True (assetOnly.IsRunning ());
	}
	[Fact]
	public void J_CursorOverride ()
	{
		KickStarter.CreateGameEngine ();
		var toggle = ScriptableObject.CreateInstance<ActionToggleCursorOverride> ();
		// The bool is read from parameter 0, not from Value, so the first run turns overrides off
		// although Value is true.
		toggle.overridesActive = new BoolParameter { Value = true, parameterID = 0 };
		var list = MakeList ("Cursor", toggle);
		list.useParameters = true;
		list.parameters.Add (new ActionParameter (0) { parameterType = ParameterType.Boolean, intValue = 0 });

		list.Interact ();
		Assert.False (KickStarter.playerMenus.CursorOverridesEnabled);
		// The parameter's int set to 1 makes the next run turn them on.
		list.GetParameter (0).intValue = 1;
		list.Interact ();
		Assert.True (KickStarter.playerMenus.CursorOverridesEnabled);
	}

	[Fact]
	public void J_SoundVolume ()
	{
		KickStarter.CreateGameEngine ();
		var go = new GameObject ("Sfx");
		var source = go.AddComponent<AudioSource> ();
		var sound = go.AddComponent<Sound> ();
		// One second of mono audio: 44100 samples at 44100 Hz.
		var clip = AudioClip.Create ("PickupItem", 44100, 1, 44100, false);
		var play = ScriptableObject.CreateInstance<ActionSoundExt> ();
		play.soundObject = sound;
		play.audioClip = clip;
		// willWait keeps the list running until the clip has played.
		play.willWait.Value = true;
		var list = MakeList ("Pickup", play);

		list.Interact ();
		// The action sets the Sound's relative volume to 2.5 and puts the clip on its AudioSource.
		Assert.Equal (2.5f, sound.relativeVolume);
		Assert.Same (clip, source.clip);
		Assert.True (source.isPlaying);
		// Thirty frames in, the list still waits on the one-second clip; within 60 more it has
		// ended with the source stopped.
		Engine.Frames (30);
		Assert.True (list.AreActionsRunning ());
		Assert.True (Engine.RunUntil (() => !list.AreActionsRunning (), 60));
		Assert.False (source.isPlaying);

		// Fading out with a wait takes the fade's time.
		var fade = ScriptableObject.CreateInstance<ActionSoundExt> ();
		fade.soundObject = sound;
		fade.soundAction = SoundAction.FadeOut;
		fade.fadeTime = 2f;
		fade.willWait.Value = true;
		var fadeList = MakeList ("Fade", fade);
		// The source loops and is started by hand, so only the fade can stop it.
		source.loop = true;
		source.Play ();
		fadeList.Interact ();
		// Sixty frames into the two-second fade the list is still waiting; within 70 more it has
		// ended with the source stopped.
		Engine.Frames (60);
		Assert.True (fadeList.AreActionsRunning ());
		Assert.True (Engine.RunUntil (() => !fadeList.AreActionsRunning (), 70));
		Assert.False (source.isPlaying);
	}

	[Fact]
	public void J_SpriteWatch ()
	{
		KickStarter.CreateGameEngine ();
		var kathy = new GameObject ("Kathy");
		var shown = kathy.AddComponent<SpriteRenderer> ();
		var anim = kathy.AddComponent<PowerTools.SpriteAnim> ();
		Sprite s0 = MakeSprite ("S0"), s1 = MakeSprite ("S1"), s2 = MakeSprite ("S2");
		// The animator plays a clip named Wave while the renderer shows s1; the checks read the
		// renderer's sprite.
		anim.Play (new AnimationClip { name = "Wave" });
		shown.sprite = s1;

		var check = ScriptableObject.CreateInstance<ActionCheckSprite> ();
		check.renderObj = kathy;
		check.lSprites.AddRange (new[] { s0, s1 });
		// Output 0 while the shown sprite is listed (s1), output 1 once it is not (s2).
		Assert.Equal (0, Branch (check, 2));
		shown.sprite = s2;
		Assert.Equal (1, Branch (check, 2));

		var multiple = ScriptableObject.CreateInstance<ActionWaitUntilAtSpriteMultiple> ();
		multiple.renderObj = kathy;
		multiple.lSprites.AddRange (new[] { s0, s1 });
		shown.sprite = s1;
		// The multiple-sprite check, with s1 shown and s0 and s1 listed, takes output 1.
		Assert.Equal (1, Branch (multiple, 2));

		// Waiting: on while the clip plays and shows none of the sprites, done when it shows one.
		var wait = ScriptableObject.CreateInstance<ActionWaitUntilAtSprite> ();
		wait.renderObj = kathy;
		wait.lSprites.Add (s0);
		shown.sprite = s2;
		var list = MakeList ("Wait", wait);
		list.Interact ();
		// Twelve frames showing s2 leave the wait going; twelve more after switching to s0 end it.
		Engine.Frames (12);
		Assert.True (list.AreActionsRunning ());
		shown.sprite = s0;
		Engine.Frames (12);
		Assert.False (list.AreActionsRunning ());

		// Or when the clip is over, whatever it shows.
		shown.sprite = s2;
		// A new clip starts; the wait ends when that clip is over although s2, which is not
		// listed, is still shown.
		anim.Play (new AnimationClip { name = "Nod" });
		list.Interact ();
		Engine.Frames (30);
		Assert.True (list.AreActionsRunning ());
		Assert.True (Engine.RunUntil (() => !list.AreActionsRunning (), 60));
		Assert.Same (s2, shown.sprite);
	}

	[Fact]
	public void J_SpriteSet ()
	{
		KickStarter.CreateGameEngine ();
		var door = new GameObject ("Door");
		var renderer = door.AddComponent<SpriteRenderer> ();
		var open = MakeSprite ("DoorOpen");
		var set = ScriptableObject.CreateInstance<ActionSetSprite> ();
		// The renderer's object and the sprite come from list parameters 1 and 2, not from the
		// action's own fields.
		set.parameterID = 1;
		set.spriteParameterID = 2;
		var list = MakeList ("Door", set);
		list.useParameters = true;
		list.parameters.Add (new ActionParameter (1) { parameterType = ParameterType.GameObject, gameObject = door });
		list.parameters.Add (new ActionParameter (2) { parameterType = ParameterType.UnityObject, objectValue = open });
		list.Interact ();
		Assert.Same (open, renderer.sprite);

		var flip = ScriptableObject.CreateInstance<ActionSetSprite> ();
		flip.spriteRendererOb = door;
		// A flip change sets flipX and leaves flipY false and the sprite from the first list in
		// place.
		flip.changeType = SpriteChangeType.FlipSprite;
		flip.flipX = true;
		MakeList ("Flip", flip).Interact ();
		Assert.True (renderer.flipX);
		Assert.False (renderer.flipY);
		Assert.Same (open, renderer.sprite);

		// A tint stops the tint map from overriding it; without a renderer, an Image takes it.
		var map = door.AddComponent<FollowTintMap> ();
		var tint = ScriptableObject.CreateInstance<ActionSetSpriteColor> ();
		tint.tintObj = door;
		tint.tintColor = new Color (1f, 0f, 0f, 1f);
		MakeList ("Tint", tint).Interact ();
		Assert.Equal (new Color (1f, 0f, 0f, 1f), renderer.color);
		Assert.False (map.enabled);

		// The panel has no SpriteRenderer, so the colour goes to the Image on its child; the same
		// tint action is reused with a new target.
		var panel = new GameObject ("Panel");
		var image = new GameObject ("Image").AddComponent<UnityEngine.UI.Image> ();
		image.transform.SetParent (panel.transform);
		tint.tintObj = panel;
		MakeList ("TintUI", tint).Interact ();
		Assert.Equal (new Color (1f, 0f, 0f, 1f), image.color);
	}

	[Fact]
	public void J_MenuLabel ()
	{
		KickStarter.CreateGameEngine ();
		// Global variable 7 holds 3 and feeds the label's first format argument.
		KickStarter.variablesManager.vars.Add (new GVar (7) { label = "Day", type = VariableType.Integer, val = 3 });
		var canvas = new GameObject ("HudCanvas", typeof (RectTransform)).AddComponent<Canvas> ();
		// The UI Text is named after the element, DayLabel, under the menu's canvas; the written
		// text and colour are checked on it.
		var text = new GameObject ("DayLabel", typeof (RectTransform)).AddComponent<UnityEngine.UI.Text> ();
		text.transform.SetParent (canvas.transform);
		var element = ScriptableObject.CreateInstance<MenuLabel> ();
		element.title = "DayLabel";
		var menu = ScriptableObject.CreateInstance<Menu> ();
		menu.title = "Hud";
		menu.canvas = canvas;
		menu.elements.Add (element);
		KickStarter.menuManager.menus.Add (menu);

		var set = ScriptableObject.CreateInstance<ActionSetMenuLabel> ();
		set.menuName = "Hud";
		set.elementName = "DayLabel";
		// Two arguments: {0} from variable 7 and {1} the literal "9", so the label reads "Day 3 of
		// 9".
		set.label = "Day {0} of {1}";
		set.formatCount = 2;
		set.formatFromVariable[0] = true;
		set.formatVariableID[0] = 7;
		set.format[1] = "9";
		set.changeColor = true;
		set.newColor = new Color (0f, 1f, 0f, 1f);
		MakeList ("Label", set).Interact ();

		// The element keeps the resolved arguments; only the first two entries are compared.
		Assert.Equal (new[] { "3", "9" }, element.labelVariables[..2]);
		Assert.Equal ("Day 3 of 9", text.text);
		Assert.Equal (new Color (0f, 1f, 0f, 1f), text.color);
	}

	[Fact]
	public void J_HotspotIcon ()
	{
		KickStarter.CreateGameEngine ();
		var desk = new GameObject ("Desk");
		var hotspot = desk.AddComponent<Hotspot> ();
		// The action finds the hotspot through ConstantID 12 on its object, with no direct
		// reference.
		desk.AddComponent<ConstantID> ().constantID = 12;
		var icon = MakeSprite ("PadIcon");
		var set = ScriptableObject.CreateInstance<ActionSetHotspotIcon> ();
		set.constantID = 12;
		set.icon = icon;
		MakeList ("Icon", set).Interact ();
		Assert.Same (icon, hotspot.customControllerIcon);
	}

	[Fact]
	public void J_Footsteps ()
	{
		KickStarter.CreateGameEngine ();
		// Three empty .wav files in a folder under the data folder; the folder is then loaded as
		// an AssetBundle for the collection to be read from.
		string folder = System.IO.Path.Combine (Engine.DataFolder, "footsteps-p0");
		System.IO.Directory.CreateDirectory (folder);
		foreach (string file in new[] { "wood1.wav", "wood2.wav", "grass1.wav" })
		{
			System.IO.File.WriteAllBytes (System.IO.Path.Combine (folder, file), new byte[0]);
		}
		var wood = ScriptableObject.CreateInstance<FootstepSoundsData> ();
		wood.GroundType = GroundType.Wood;
		// The sound names leave out the .wav extension the files have.
		wood.SoundFilenames = new[] { "wood1", "wood2" };
		var grass = ScriptableObject.CreateInstance<FootstepSoundsData> ();
		grass.GroundType = GroundType.Grass;
		grass.SoundFilenames = new[] { "grass1" };
		var collection = ScriptableObject.CreateInstance<FootstepSoundsCollection> ();
		collection.FootstepSounds = new List<FootstepSoundsData> { wood, grass };
		Footsteps.ReadFootsteps (collection, null, AssetBundle.LoadFromFile (folder));

		var kathy = new GameObject ("Kathy").AddComponent<NPC> ();
		var feet = new GameObject ("Feet");
		feet.transform.SetParent (kathy.transform);
		var steps = feet.AddComponent<FootstepSounds> ();
		// Footstep sounds and reverb sit on a child of the character; the action is given only the
		// character.
		var reverb = feet.AddComponent<AudioReverbFilter> ();
		var set = ScriptableObject.CreateInstance<ActionSetFootstep> ();
		set.m_Char = kathy;
		set.groundType = GroundType.Wood;
		set.reverbPreset = AudioReverbPreset.Hallway;
		MakeList ("Steps", set).Interact ();

		// Only the wood clips, by name and in order, end up on the footsteps component; grass1 is
		// left out.
		Assert.Equal (new[] { "wood1", "wood2" }, Array.ConvertAll (steps.footstepSounds, c => c.name));
		Assert.Equal (AudioReverbPreset.Hallway, reverb.reverbPreset);
	}
	[Fact]
	public void J_WaitableScript ()
	{
		KickStarter.CreateGameEngine ();
		var hud = new GameObject ("Hud");
		var group = hud.AddComponent<CanvasGroup> ();
		// The group starts transparent; the fade-in with FadeTime 1 takes it to 1.
		group.alpha = 0f;
		hud.AddComponent<CanvasFader> ().FadeTime = 1f;
		var fadeIn = hud.AddComponent<CanvasFadeIn> ();
		// One frame runs before the action is made, so the fader components have been through
		// their first update.
		Engine.Frame ();
		var run = ScriptableObject.CreateInstance<ActionRunWaitableScript> ();
		run.WaitableScript = fadeIn;
		run.willWait.Value = true;
		var list = MakeList ("FadeIn", run);

		list.Interact ();
		Engine.Frames (30);
		Assert.True (list.AreActionsRunning ());
		// Thirty frames into the one-second fade, alpha is between 0.3 and 0.7.
		Assert.InRange (group.alpha, 0.3f, 0.7f);
		Assert.True (Engine.RunUntil (() => !list.AreActionsRunning (), 40));
		Assert.Equal (1f, group.alpha);

		// Skipping finishes the fade at once.
		group.alpha = 0f;
		list.Interact ();
		Engine.Frames (5);
		// Skip after five frames ends the list and sets alpha to 1 at once.
		list.Skip ();
		Assert.False (list.AreActionsRunning ());
		Assert.Equal (1f, group.alpha);

		// Without a wait, the list goes on while it fades.
		group.alpha = 0f;
		// With willWait false the list is done at once and HasRun stays false, yet the fade runs
		// on: alpha is mid-way 30 frames later.
		run.willWait.Value = false;
		list.Interact ();
		Assert.False (list.AreActionsRunning ());
		Assert.False (run.HasRun);
		Engine.Frames (30);
		Assert.InRange (group.alpha, 0.3f, 0.7f);
	}

	[Fact]
	public void J_StopIdle ()
	{
		KickStarter.CreateGameEngine ();
		var kathy = new GameObject ("Kathy").AddComponent<NPC> ();
		var idle = kathy.GetAnimEngine ();
		// Leaving idle takes half a second.
		idle.exitIdleDuration = 0.5f;
		var stop = ScriptableObject.CreateInstance<ActionStopIdle> ();
		stop.character = kathy;
		stop.willWait.Value = true;
		var list = MakeList ("StopIdle", stop);

		// Not idle: nothing to stop.
		list.Interact ();
		Assert.False (list.AreActionsRunning ());
		Assert.False (idle.IsExitingIdle ());

		// Puts Kathy straight into idle, so the stop now has an idle to end.
		idle.SkipToEntryIdleEnd (true);
		list.Interact ();
		Assert.True (idle.IsExitingIdle ());
		// Twenty frames in, the list still waits on the half-second exit; within 30 more it ends,
		// leaving her neither exiting nor idle.
		Engine.Frames (20);
		Assert.True (list.AreActionsRunning ());
		Assert.True (Engine.RunUntil (() => !list.AreActionsRunning (), 30));
		Assert.False (idle.IsExitingIdle ());
		Assert.False (idle.IsIdle ());
	}

	[Fact]
	public void J_SpriteAnim ()
	{
		KickStarter.CreateGameEngine ();
		var fan = new GameObject ("Fan");
		fan.AddComponent<SpriteRenderer> ();
		var anim = fan.AddComponent<PowerTools.SpriteAnim> ();
		// A one-second clip, not looping.
		var spin = Engine.Clip ("Spin", 1f, false);
		var play = ScriptableObject.CreateInstance<ActionPlayAnim> ();
		play.spriteAnimator = anim;
		play.clip = spin;
		// Half a second passes before the clip starts.
		play.waitBefore = 0.5f;
		play.willWait.Value = true;
		var list = MakeList ("Spin", play);

		list.Interact ();
		Engine.Frames (15);
		// Fifteen frames in there is no clip yet; thirty frames later it plays.
		Assert.Null (anim.GetCurrentAnimation ());
		Engine.Frames (30);
		Assert.True (anim.IsPlaying (spin));
		Assert.True (Engine.RunUntil (() => !list.AreActionsRunning (), 120));
		// 1.5 to 1.7 seconds: the 0.5 s delay plus the 1 s clip, with some slack for frame steps.
		Assert.InRange (Time.time, 1.5f, 1.7f);

		var loop = Engine.Clip ("Turn", 1f, true);
		// A looping clip started by hand; the stop action ends it at once, leaving no current
		// animation.
		anim.Play (loop);
		var stop = ScriptableObject.CreateInstance<ActionStopLoopAnim> ();
		stop.spriteAnimator = anim;
		MakeList ("Stop", stop).Interact ();
		Assert.Null (anim.GetCurrentAnimation ());
		Assert.False (anim.IsPlaying ());
	}

	[Fact]
	public void J_CharAnim ()
	{
		KickStarter.CreateGameEngine ();
		var kathy = MakeChar ("Kathy", out var anim);
		// A shadow object lets the test see the action turn it off and back on.
		kathy.shadow = new GameObject ("Shadow");
		var sprite = anim.GetComponent<SpriteRenderer> ();
		var wave = Engine.Clip ("Wave", 1f, false);
		var play = ScriptableObject.CreateInstance<ActionPlayCharAnim> ();
		// OnCreation runs before the fields are set, so the values below are the ones in force
		// when the list runs.
		play.OnCreation ();
		play.m_RunTimeChar = kathy;
		play.clip = wave;
		play.willWait.Value = true;
		// Flipped, no shadow, and facing Left once the clip ends.
		play.m_bFlipped = true;
		play.m_bDisableShadow = true;
		play.m_bFaceDir = true;
		play.m_CharDir = CharDirection.Left;
		var list = MakeList ("Wave", play);

		// It first waits for the character to settle into idle, then plays flipped without a shadow.
		list.Interact ();
		// Straight after the run she is entering idle; the clip starts only once that settles.
		Assert.True (kathy.GetAnimEngine ().IsEnteringIdle ());
		Assert.True (Engine.RunUntil (() => anim.IsPlaying (wave), 60));
		Assert.Equal (CharState.Custom, kathy.charState);
		Assert.True (sprite.flipX);
		Assert.False (kathy.shadow.activeSelf);

		// At its end: facing left, idle at once, unflipped, the shadow back.
		Assert.True (Engine.RunUntil (() => !list.AreActionsRunning (), 90));
		Assert.Equal ("L", kathy.GetSpriteDirectionSuffix ());
		Assert.Null (anim.GetCurrentAnimation ());
		Assert.Equal (CharState.Idle, kathy.charState);
		Assert.True (kathy.GetAnimEngine ().IsIdle ());
		Assert.False (sprite.flipX);
		Assert.True (kathy.shadow.activeSelf);
	}

	[Fact]
	public void J_CharAnim_StopsALoopForTheCharacterGiven ()
	{
		KickStarter.CreateGameEngine ();
		var kathy = MakeChar ("Kathy", out var anim);
		var sprite = anim.GetComponent<SpriteRenderer> ();
		// The state the stop is to undo: a looping clip, Custom state and a flipped sprite.
		anim.Play (Engine.Clip ("Knit", 1f, true));
		kathy.charState = CharState.Custom;
		sprite.flipX = true;
		var stop = ScriptableObject.CreateInstance<ActionStopCharAnim> ();
		stop.OnCreation ();
		// The character comes from parameter 0, a GameObject, and the direction from parameter 1,
		// the string "R".
		stop.parameterID = 0;
		stop.charDirParameterID = 1;
		stop.m_bFaceDir = true;
		var list = MakeList ("StopKnit", stop);
		list.useParameters = true;
		list.parameters.Add (new ActionParameter (0) { parameterType = ParameterType.GameObject, gameObject = kathy.gameObject });
		list.parameters.Add (new ActionParameter (1) { parameterType = ParameterType.String, stringValue = "R" });

		list.Interact ();
		// Everything is undone within the Interact call, without a frame.
		Assert.Null (anim.GetCurrentAnimation ());
		Assert.Equal ("R", kathy.GetSpriteDirectionSuffix ());
		Assert.Equal (CharState.Idle, kathy.charState);
		Assert.True (kathy.GetAnimEngine ().IsIdle ());
		Assert.False (sprite.flipX);
	}
	[Fact]
	public void J_DialogueOptions ()
	{
		KickStarter.CreateGameEngine ();
		var kathy = new GameObject ("Kathy").AddComponent<Player> ();
		var convo = new GameObject ("DefaultConversation").AddComponent<Conversation> ();
		// Six old options with IDs 1 to 6; the assertions expect the first two on and relabelled,
		// the rest off.
		for (int i = 1; i <= 6; i++)
		{
			convo.options.Add (new ButtonDialog { ID = i, label = "Old" + i });
		}
		// The Conversation menu, without a canvas; it must come on at the options and go off after
		// the choice.
		var menu = NewMenu ("Conversation", null);
		var said = Said ();
		var ask = ScriptableObject.CreateInstance<ActionSimpleDialogue> ();
		ask.speaker = kathy;
		ask.lMessageTexts[0] = "Who are you?";
		ask.lMessageTexts[1] = "Goodbye.";
		// The action's two outputs each lead to a Mark; marks[i].Runs shows which output was
		// taken.
		var list = MakeBranchList (ask, 2, out var marks);

		list.Interact ();
		Assert.True (Engine.RunUntil (() => KickStarter.stateHandler.gameState == GameState.DialogOptions, 60));
		Assert.Equal (new[] { true, true, false, false, false, false }, convo.options.ConvertAll (o => o.isOn));
		Assert.Equal ("Goodbye.", convo.options[1].label);
		Assert.True (menu.IsOn ());

		// Option index 1, "Goodbye.", is picked; Kathy then says it in a cutscene with the menu
		// off.
		convo.RunOption (1);
		Engine.Frames (12);
		Assert.Equal (GameState.Cutscene, KickStarter.stateHandler.gameState);
		Assert.False (menu.IsOn ());
		Assert.Equal ("Kathy: Goodbye.", Assert.Single (said).line);
		Assert.True (list.AreActionsRunning ());
		Assert.True (Engine.RunUntil (() => !list.AreActionsRunning (), 120));
		// Only the second output ran: the chosen option leads to output 1.
		Assert.Equal (new[] { 0, 1 }, marks.ConvertAll (m => m.Runs));

		// The speaker from a parameter; skipped at the options: the default option.
		ask.speaker = null;
		ask.parameterID = 0;
		list.useParameters = true;
		list.parameters.Add (new ActionParameter (0) { parameterType = ParameterType.GameObject, gameObject = kathy.gameObject });
		list.Interact ();
		Assert.True (Engine.RunUntil (() => KickStarter.stateHandler.gameState == GameState.DialogOptions, 60));
		// Skip at the options takes output 0, so both marks now show one run.
		list.Skip ();
		Assert.Equal (new[] { 1, 1 }, marks.ConvertAll (m => m.Runs));
	}

	[Fact]
	public void J_SpeechMultiple ()
	{
		KickStarter.CreateGameEngine ();
		var kathy = new GameObject ("Kathy").AddComponent<Player> ();
		var andrea = new GameObject ("Andrea").AddComponent<NPC> ();
		var said = Said ();
		var talk = ScriptableObject.CreateInstance<ActionSpeechMultiple> ();
		// Two lines: Kathy's with a 0.5 s wait after it, then Andrea's with none.
		talk.nLines = 2;
		talk.speaker[0] = kathy;
		talk.messageText[0] = "Hi.";
		talk.lWaitTimes[0] = 0.5f;
		talk.speaker[1] = andrea;
		talk.messageText[1] = "Hello.";
		var list = MakeList ("Talk", talk);

		list.Interact ();
		Assert.True (Engine.RunUntil (() => !list.AreActionsRunning (), 300));
		Assert.Equal (new[] { "Kathy: Hi.", "Andrea: Hello." }, said.ConvertAll (x => x.line));
		// Each line lasts its minimum second; then the half second after the first.
		Assert.InRange (said[1].at - said[0].at, 1.5f, 1.7f);
		Assert.InRange (Time.time - said[1].at, 1f, 1.2f);
	}

	[Fact]
	public void J_SpeechMultiple_SpeakerByParameterOrNone ()
	{
		KickStarter.CreateGameEngine ();
		// Player switching is allowed; the speaker for both lines comes from parameter 0, Kathy's
		// object.
		KickStarter.settingsManager.playerSwitching = PlayerSwitching.Allow;
		var kathy = new GameObject ("Kathy").AddComponent<Player> ();
		var said = Said ();
		var talk = ScriptableObject.CreateInstance<ActionSpeechMultiple> ();
		talk.nLines = 2;
		talk.parameterID = 0;
		talk.messageText[0] = "Hi.";
		talk.messageText[1] = "Bye.";
		var list = MakeList ("Talk", talk);
		list.useParameters = true;
		list.parameters.Add (new ActionParameter (0) { parameterType = ParameterType.GameObject, gameObject = kathy.gameObject });
		list.Interact ();
		Assert.True (Engine.RunUntil (() => !list.AreActionsRunning (), 300));
		Assert.Equal (new[] { "Kathy: Hi.", "Kathy: Bye." }, said.ConvertAll (x => x.line));

		// No speaker: narration; skipping it stops the line.
		talk.parameterID = -1;
		// parameterID -1 takes no parameter and no speaker field is set, so the first line is
		// narration.
		list.Interact ();
		Assert.Equal (": Hi.", said[2].line);
		list.Skip ();
		Assert.False (list.AreActionsRunning ());
		// Skip also empties the speech list.
		Assert.Empty (KickStarter.dialog.speechList);
	}

	[Fact]
	public void J_Narration ()
	{
		KickStarter.CreateGameEngine ();
		new GameObject ("Kathy").AddComponent<Player> ();
		// Variable 7 holds 3; the line's [var:7] token becomes that value.
		KickStarter.variablesManager.vars.Add (new GVar (7) { label = "Days", type = VariableType.Integer, val = 3 });
		var menu = NewMenu ("Narration", null);
		// The Narration menu holds the borders, fading at speed 0.5.
		menu.fadeSpeed = 0.5f;
		var said = Said ();
		var narrate = ScriptableObject.CreateInstance<ActionNarration> ();
		narrate.Lines.Add (new ActionNarration.NarrationLine { Text = "It was cold." });
		narrate.Lines.Add (new ActionNarration.NarrationLine { Text = "[var:7] days passed." });
		var list = MakeList ("Narrate", narrate);

		// The borders fade in, a second passes, then each line is said by no one.
		list.Interact ();
		Assert.True (menu.IsOn ());
		Assert.True (Engine.RunUntil (() => said.Count == 2, 400));
		Assert.Equal (new[] { ": It was cold.", ": 3 days passed." }, said.ConvertAll (x => x.line));
		// The first line starts 1.5 to 1.7 seconds in, after the borders' fade and the one-second
		// pause.
		Assert.InRange (said[0].at, 1.5f, 1.7f);
		Assert.True (Engine.RunUntil (() => !list.AreActionsRunning (), 300));
		// When the list ends the borders are off.
		Assert.True (menu.IsOff ());

		// Skipping takes the borders and the line away at once.
		list.Interact ();
		Assert.True (Engine.RunUntil (() => said.Count == 3, 200));
		list.Skip ();
		Assert.True (menu.IsOff ());
		Assert.Empty (KickStarter.dialog.speechList);
	}
	[Fact]
	public void J_HotspotActionCheck ()
	{
		KickStarter.CreateGameEngine ();
		var door = new GameObject ("Door").AddComponent<Hotspot> ();
		// One use button (WalkTo), one inventory button (TurnToFace) and an unhandled-inventory
		// button (WalkToMarker); the check has four outputs.
		door.useButtons.Add (new AC.Button { playerAction = PlayerAction.WalkTo });
		door.invButtons.Add (new AC.Button { playerAction = PlayerAction.TurnToFace });
		door.unhandledInvButton.playerAction = PlayerAction.WalkToMarker;
		var check = ScriptableObject.CreateInstance<ActionHotspotCheckPlayerAction> ();
		check.hotspot = door;

		// Use gives output 2; Inventory with the default item 1; Inventory with invID 1 gives 3;
		// Examine, with no button set, 0.
		Assert.Equal (2, Branch (check, 4));
		check.interactionType = InteractionType.Inventory;
		Assert.Equal (1, Branch (check, 4));
		check.invID = 1;
		Assert.Equal (3, Branch (check, 4));
		check.interactionType = InteractionType.Examine;
		Assert.Equal (0, Branch (check, 4));
	}

	[Fact]
	public void J_InvRelabel ()
	{
		KickStarter.CreateGameEngine ();
		// Item 4 is defined and carried; ForceAltLabelUntilSettingNextLineID is set so the test
		// can see the relabel clear it.
		KickStarter.inventoryManager.items.Add (new InvItem (4, "Envelope"));
		KickStarter.runtimeInventory.Add (4);
		var item = KickStarter.runtimeInventory.GetItem (4);
		item.ForceAltLabelUntilSettingNextLineID = true;
		var relabel = ScriptableObject.CreateInstance<ActionInventoryRelabel> ();
		// The item comes from parameter 0, inventory item 4, and the new label with its line ID
		// from parameter 1.
		relabel.invParameterID = 0;
		relabel.newLabelParameterID = 1;
		var list = MakeList ("Relabel", relabel);
		list.useParameters = true;
		list.parameters.Add (new ActionParameter (0) { parameterType = ParameterType.InventoryItem, intValue = 4 });
		list.parameters.Add (new ActionParameter (1) { parameterType = ParameterType.String, stringValue = "Key", stringLineID = 31 });

		list.Interact ();
		Assert.Equal ("Key", item.altLabel);
		Assert.Equal (31, item.lineID);
		Assert.False (item.ForceAltLabelUntilSettingNextLineID);

		// Made by the factory with its translation; an item not carried is left alone.
		MakeList ("Made", ActionInventoryRelabel.CreateNew_Relabel (4, "Pin", 32)).Interact ();
		// The factory's third argument becomes the item's line ID, 32.
		Assert.Equal (32, item.lineID);
		// Item 7 is not carried: it is left alone and the list goes on to the Mark after it, which
		// runs once.
		var lost = MakeList ("Lost", ActionInventoryRelabel.CreateNew_Relabel (7, "Cup"), ScriptableObject.CreateInstance<Mark> ());
		lost.Interact ();
		Assert.Equal (1, ((Mark)lost.actions[1]).Runs);
	}

	[Fact]
	public void J_UseItemInHotspot ()
	{
		KickStarter.CreateGameEngine ();
		// Rope, Water and Seed share bin 1; Map has no bin set. In bin 1, Seed is the third item,
		// index 2, which itemID 2 selects.
		KickStarter.inventoryManager.items.AddRange (new[] { new InvItem (1, "Rope") { binID = 1 }, new InvItem (3, "Map"), new InvItem (5, "Water") { binID = 1 }, new InvItem (9, "Seed") { binID = 1 } });
		var pot = new GameObject ("Pot");
		// ItemInHotspot on the parent gives the item number; the Hotspot sits on a child.
		pot.AddComponent<ItemInHotspot> ().itemID = 2;
		var spot = new GameObject ("PotHotspot");
		spot.transform.SetParent (pot.transform);
		var hotspot = spot.AddComponent<Hotspot> ();
		// The hotspot label menu is turned on so the test can see the use turn it off.
		var label = NewMenu ("Hotspot_MUSTBELAST", null);
		label.TurnOn (false);
		var use = ScriptableObject.CreateInstance<ActionUseInvInPlace> ();
		use.hotspot = hotspot;
		var list = MakeList ("Plant", use);

		// A fifth of a second first, then as if the item were picked and the hotspot clicked.
		list.Interact ();
		Engine.Frames (6);
		// Six frames in, the hotspot is on and nothing is selected yet; twelve more and the list
		// has ended.
		Assert.True (hotspot.IsOn ());
		Assert.Null (KickStarter.runtimeInventory.SelectedItem);
		Engine.Frames (12);
		Assert.False (list.AreActionsRunning ());
		Assert.False (hotspot.IsOn ());
		// Seed, id 9, is selected though not carried, and the prefix label reads "Use Seed on".
		Assert.Equal (9, KickStarter.runtimeInventory.SelectedItem.id);
		Assert.Equal ("Use Seed on", KickStarter.runtimeInventory.GetHotspotPrefixLabel (null, "Seed", 0, true));
		Assert.False (label.IsOn ());
		Assert.False (KickStarter.runtimeInventory.IsCarryingItem (9));

		// An item number past the category's items selects nothing.
		KickStarter.runtimeInventory.SetNull ();
		// Index 3 is past bin 1's three items.
		pot.GetComponent<ItemInHotspot> ().itemID = 3;
		list.Interact ();
		Engine.Frames (18);
		Assert.False (list.AreActionsRunning ());
		Assert.Null (KickStarter.runtimeInventory.SelectedItem);
	}

	[Fact]
	public void J_FastTravelState ()
	{
		KickStarter.CreateGameEngine ();
		// Location state is static, so it is reset here and again at the test's end.
		LocationHandler.ResetLocations ();
		var textBottom = ScriptableObject.CreateInstance<MenuLabel> ();
		textBottom.title = "TextBottom";
		// The DisplayBottom menu's label gets a UI Text with SetTextFont, and its canvas the
		// typewriter sound and animator parts.
		var menu = MakeMenuWith ("DisplayBottom", textBottom, typeof (UnityEngine.UI.Text), typeof (SetTextFont));
		var canvas = menu.canvas.gameObject;
		canvas.AddComponent<AudioSource> ();
		canvas.AddComponent<TypewriterSounds> ();
		canvas.AddComponent<TextBottomAnimator> ();
		var text = canvas.GetComponentInChildren<UnityEngine.UI.Text> ();
		// A static colour the popup text takes; set back to white at the end so other tests start
		// from it.
		ActionDisplayBottom.DisplayColor = new Color (1f, 0.8f, 0.2f, 1f);
		var set = ScriptableObject.CreateInstance<ActionLocation> ();
		// Location 3 with a popup wanted; each state below reruns the same list.
		set.iLocation = 3;
		set.bPopup = true;
		var list = MakeList ("Downtown", set);

		// Greyed out: unlocked but greyed, with no popup.
		set.NewState = ActionLocation.eLocState.GreyedOut;
		list.Interact ();
		Assert.True (LocationHandler.lLocations[3].bUnlocked);
		Assert.True (LocationHandler.lLocations[3].bGreyedOut);
		Assert.False (menu.IsOn ());

		set.NewState = ActionLocation.eLocState.Disabled;
		list.Interact ();
		Assert.False (LocationHandler.lLocations[3].bUnlocked);
		Assert.False (LocationHandler.lLocations[3].bGreyedOut);

		// Enabled: the popup types its text out in the display colour, stays a while and goes.
		set.NewState = ActionLocation.eLocState.Enabled;
		list.Interact ();
		Assert.True (LocationHandler.lLocations[3].bUnlocked);
		Assert.False (LocationHandler.lLocations[3].bGreyedOut);
		Assert.True (menu.IsOn ());
		Assert.Equal (ActionDisplayBottom.DisplayColor, text.color);
		// The text is typed out over frames until it reads "New location added"; the menu stays on
		// until it turns off within 240 frames.
		Assert.True (Engine.RunUntil (() => text.text == "New location added", 120));
		Assert.True (menu.IsOn ());
		Assert.True (Engine.RunUntil (() => menu.IsOff (), 240));
		LocationHandler.ResetLocations ();
		ActionDisplayBottom.DisplayColor = Color.white;
	}

	[Fact]
	public void J_InvToggle ()
	{
		KickStarter.CreateGameEngine ();
		// Global booleans looked up by label; the disable action sets both, the enable action
		// clears both.
		KickStarter.variablesManager.vars.Add (new GVar (20) { label = "IsInvDisabled", type = VariableType.Boolean });
		KickStarter.variablesManager.vars.Add (new GVar (21) { label = "IsInvInvisible", type = VariableType.Boolean });
		var bag = ScriptableObject.CreateInstance<MenuButton> ();
		bag.title = "InvButton";
		// The InGame menu's InvButton has a UI Button and a CanvasGroup; the menu is turned on.
		MakeMenuWith ("InGame", bag, typeof (UnityEngine.UI.Button), typeof (CanvasGroup)).TurnOn (false);
		var group = bag.uiButton.GetComponent<CanvasGroup> ();
		var disable = ScriptableObject.CreateInstance<ActionInvDisable> ();
		// bFadeOutBag fades the button's CanvasGroup: about half after 6 frames, 0 after 14, and
		// the button is then not visible.
		disable.bFadeOutBag = true;

		MakeList ("Disable", disable).Interact ();
		Assert.True (GlobalVariables.GetBooleanValue ("IsInvDisabled"));
		Assert.True (GlobalVariables.GetBooleanValue ("IsInvInvisible"));
		Engine.Frames (6);
		Assert.InRange (group.alpha, 0.3f, 0.7f);
		Engine.Frames (8);
		Assert.Equal (0f, group.alpha);
		Assert.False (bag.IsVisible);

		// Enabling clears both variables, shows the button at once and brings alpha back to 1
		// within 14 frames.
		MakeList ("Enable", ScriptableObject.CreateInstance<ActionInvEnable> ()).Interact ();
		Assert.False (GlobalVariables.GetBooleanValue ("IsInvDisabled"));
		Assert.False (GlobalVariables.GetBooleanValue ("IsInvInvisible"));
		Assert.True (bag.IsVisible);
		Engine.Frames (14);
		Assert.Equal (1f, group.alpha);
	}

	[Fact]
	public void J_InvToggle_CutsceneLockKeepsTheBagUp ()
	{
		KickStarter.CreateGameEngine ();
		new GameObject ("GameEngine").AddComponent<Notebook> ();
		KickStarter.variablesManager.vars.Add (new GVar (20) { label = "IsInvDisabled", type = VariableType.Boolean });
		KickStarter.variablesManager.vars.Add (new GVar (21) { label = "IsInvInvisible", type = VariableType.Boolean });
		KickStarter.inventoryManager.items.Add (new InvItem (2, "Key"));
		KickStarter.runtimeInventory.Add (2);
		var bag = ScriptableObject.CreateInstance<MenuButton> ();
		bag.title = "InvButton";
		var menu = MakeMenuWith ("InGame", bag, typeof (UnityEngine.UI.Button), typeof (CanvasGroup), typeof (UnityEngine.UI.Image));
		menu.TurnOn (false);
		var button = (UnityEngine.UI.Button)bag.uiButton;
		button.targetGraphic = button.GetComponent<UnityEngine.UI.Image> ();
		// The button object is inactive while ToggleInv gets its references, so its Awake and
		// OnEnable see them when reactivated.
		button.gameObject.SetActive (false);
		var toggle = button.gameObject.AddComponent<ToggleInv> ();
		toggle.thisButton = button;
		var pad = new GameObject ("PadIcon");
		pad.SetActive (false);
		toggle.controllerButton = pad.AddComponent<ControllerButtonIcon> ();
		toggle.selectedInventory = new GameObject ("Selected").AddComponent<SelectedInv> ();
		toggle.selectedInventory.Icon = new GameObject ("Icon").AddComponent<UnityEngine.UI.RawImage> ();
		button.gameObject.SetActive (true);
		NewMenu ("Inventory", null);
		Engine.Frame ();

		// The lock runs in the background; then item 2 is selected and a cutscene starts.
		var locker = MakeList ("Lock", ScriptableObject.CreateInstance<ActionInvLock> ());
		locker.actionListType = ActionListType.RunInBackground;
		locker.Interact ();
		KickStarter.runtimeInventory.SelectItem (KickStarter.runtimeInventory.GetItem (2), SelectItemMode.Use);
		var scene = MakeList ("Cutscene", ScriptableObject.CreateInstance<HoldFor> ());
		scene.Interact ();
		Assert.Equal (GameState.Cutscene, KickStarter.stateHandler.gameState);
		// A frame inside the cutscene leaves the selected item in place while the lock holds.
		Engine.Frame ();
		Assert.Equal (2, KickStarter.runtimeInventory.SelectedItem.id);

		var release = MakeList ("Release", ScriptableObject.CreateInstance<ActionInvUnlock> ());
		release.actionListType = ActionListType.RunInBackground;
		// Unlock, also in the background, clears the selection at once.
		release.Interact ();
		Assert.Null (KickStarter.runtimeInventory.SelectedItem);
	}
	[Fact]
	public void J_PuzzleFlags ()
	{
		KickStarter.CreateGameEngine ();
		// PuzzleFlags1, id 2, starts at 4, which the check reads as not set: output 1.
		KickStarter.variablesManager.vars.Add (new GVar (2) { label = "PuzzleFlags1", type = VariableType.Integer, val = 4 });
		KickStarter.variablesManager.vars.Add (new GVar (3) { label = "PuzzleFlags2", type = VariableType.Integer });
		KickStarter.variablesManager.vars.Add (new GVar (71) { label = "PuzzleFlags3", type = VariableType.Integer });
		var isSet = ScriptableObject.CreateInstance<ActionIsPuzzleFlagSet> ();
		isSet.PuzzleFlag = ePuzzleFlag.Flag;
		Assert.Equal (1, Branch (isSet, 2));

		var set = ScriptableObject.CreateInstance<ActionSetPuzzleFlag> ();
		set.PuzzleFlag = ePuzzleFlag.Flag;
		MakeList ("Solve", set).Interact ();
		// Setting the flag makes variable 2 read 5 and the check give output 0.
		Assert.Equal (5, GlobalVariables.GetIntegerValue (2));
		Assert.Equal (0, Branch (isSet, 2));
	}

	// The game's camera rig: the render and scroll cameras with their textures, and the 2D camera over a 960x540 backdrop.
	static CustomCamera2D MakeCamera2D (Vector3 at)
	{
		// Render and scroll cameras each draw into a 480 by 270 texture; the scroll camera starts
		// at orthographic size 1.35.
		var render = new GameObject ("CamRender").AddComponent<Camera> ();
		render.targetTexture = new RenderTexture (480, 270, 0);
		var scroll = new GameObject ("CamScroll").AddComponent<Camera> ();
		scroll.targetTexture = new RenderTexture (480, 270, 0);
		scroll.orthographicSize = 1.35f;
		// A MeshRenderer under the scroll camera, whose scale the 2D camera sets from the
		// backdrop.
		var scene = new GameObject ("Scene");
		scene.transform.SetParent (scroll.transform);
		scene.AddComponent<MeshRenderer> ();
		var backdrop = new GameObject ("Backdrop").AddComponent<SpriteRenderer> ();
		// 960 by 540 pixels at Sprite.Create's default 100 pixels per unit gives 9.6 by 5.4 units,
		// centred on the origin by the pivot.
		backdrop.sprite = Sprite.Create (new Texture2D (960, 540), new Rect (0f, 0f, 960f, 540f), new Vector2 (0.5f, 0.5f));
		var go = new GameObject ("Camera2D", typeof (Camera), typeof (UnityEngine.U2D.PixelPerfectCamera));
		go.transform.position = at;
		// Inactive while CustomCamera2D is added, so Bounds and targetIsPlayer are set before it
		// wakes on activation.
		go.SetActive (false);
		var cam = go.AddComponent<CustomCamera2D> ();
		cam.Bounds = backdrop;
		cam.targetIsPlayer = false;
		go.SetActive (true);
		return cam;
	}

	[Fact]
	public void J_Camera2D ()
	{
		KickStarter.CreateGameEngine ();
		Engine.SetScreen (2560, 1080);
		int changes = 0;
		EventManager.Delegate_NoParameters count = () => changes++;
		// OnAspectChanged is static, so the counter is removed in the finally block and no other
		// test sees it.
		CustomCamera2D.OnAspectChanged += count;
		try
		{
			var cam = MakeCamera2D (new Vector3 (10f, -5f, -10f));
			Engine.Frame ();

			// The scroll texture takes the backdrop's size, and the camera is held within it.
			var scroll = Cameras.GetCamScroll ();
			// The scroll texture grows to the backdrop's 960 by 540, and its orthographic size
			// becomes 2.7, half the backdrop's 5.4 units of height.
			Assert.Equal (new Vector2 (960f, 540f), new Vector2 (scroll.targetTexture.width, scroll.targetTexture.height));
			Assert.Equal (2.7f, scroll.orthographicSize, 4);
			// The mesh scale matches the backdrop in units, 9.6 by 5.4.
			Assert.Equal (new Vector3 (9.6f, 5.4f, 1f), scroll.GetComponentInChildren<MeshRenderer> ().transform.localScale);
			Assert.Equal (32, Cameras.GetCamRender ().targetTexture.depth);
			// Clamping trace: the 480 by 270 view is 4.8 by 2.7 units, half 2.4 by 1.35; the
			// backdrop spans ±4.8 by ±2.7, so (10, -5) is held to x 4.8 - 2.4 = 2.4 and y -2.7 +
			// 1.35 = -1.35.
			Assert.Equal (new Vector2 (2.4f, -1.35f), (Vector2)cam.transform.position);

			// One aspect change on the first frame.
			Assert.Equal (1, changes);
			Assert.True (CustomCamera2D.IsAspectWiderThan16by9 ());
			// Wider than 16:9 keeps the height of 270 and widens: 270 × 2560 / 1080 = 640.
			Assert.Equal (new Vector2 (640f, 270f), CustomCamera2D.GetActualSize ());

			Engine.SetScreen (1024, 768);
			Engine.Frame ();
			Assert.Equal (2, changes);
			Assert.True (CustomCamera2D.IsAspectNarrowerThan16by9 ());
			// Narrower keeps the width of 480 and grows the height: 480 × 768 / 1024 = 360.
			Assert.Equal (new Vector2 (480f, 360f), CustomCamera2D.GetActualSize ());
			Engine.SetScreen (1920, 1080);
			Engine.Frame ();
			// Exactly 16:9 gives the base 480 by 270.
			Assert.Equal (new Vector2 (480f, 270f), CustomCamera2D.GetActualSize ());
		}
		finally
		{
			CustomCamera2D.OnAspectChanged -= count;
		}
	}

	[Fact]
	public void J_AspectBranch ()
	{
		KickStarter.CreateGameEngine ();
		MakeCamera2D (Vector3.zero);
		var check = ScriptableObject.CreateInstance<ActionAspectSwitch> ();
		var outputs = new List<int> ();
		// Ratios in order: 1.333, 1.6, 1.778, 2.333, 1.5, 2.370, and 1366/768 ≈ 1.779.
		foreach (var size in new[] { (1024, 768), (1280, 800), (1920, 1080), (2520, 1080), (1440, 960), (2560, 1080), (1366, 768) })
		{
			Engine.SetScreen (size.Item1, size.Item2);
			Engine.Frame ();
			outputs.Add (Branch (check, 6));
		}
		// The first six sizes take outputs 0 to 5; 1366 by 768, a shade off 16:9, takes 1920 by
		// 1080's output 2.
		Assert.Equal (new[] { 0, 1, 2, 3, 4, 5, 2 }, outputs);
	}
	[Fact]
	public void J_NoteQueries ()
	{
		KickStarter.CreateGameEngine ();
		var notebook = new GameObject ("GameEngine").AddComponent<Notebook> ();
		var kathy = new GameObject ("Kathy").AddComponent<Player> ();
		var debra = new GameObject ("Debra").AddComponent<NPC> ();
		debra.gameObject.AddComponent<ConstantID> ().constantID = 7;
		// Clues, numbers and greyed-out clues are static lists, cleared here and in the finally
		// block so no other test sees them.
		Notebook.Clues.Clear ();
		Notebook.PhoneNumbers.Clear ();
		Notebook.GreyedOutClues.Clear ();
		try
		{
			Notebook.Clues.Add (eClue.Soothsayer);
			Notebook.PhoneNumbers.Add (ePhoneNumber.JohnTaylor);
			var available = ScriptableObject.CreateInstance<ActionIsNoteAvailable> ();
			available.Note = "Soothsayer";
			// Soothsayer is listed: output 0; JaneDoe is not: output 1. With bIsNumber the
			// phone-number list is checked instead.
			Assert.Equal (0, Branch (available, 2));
			available.Note = "JaneDoe";
			Assert.Equal (1, Branch (available, 2));
			available.bIsNumber = true;
			available.Number = "JohnTaylor";
			Assert.Equal (0, Branch (available, 2));

			// Spoken: the clue is greyed out for that character (by its ConstantID).
			notebook.SetGreyedOut (eClue.JaneDoe, 7, true);
			var spoken = ScriptableObject.CreateInstance<ActionNoteHasSpoken> ();
			spoken.Note = "JaneDoe";
			spoken.ChosenCharacter = debra;
			// JaneDoe was greyed for ConstantID 7, Debra's, so it counts as spoken: output 0;
			// Soothsayer was not: output 1.
			Assert.Equal (0, Branch (spoken, 2));
			spoken.Note = "Soothsayer";
			Assert.Equal (1, Branch (spoken, 2));

			// No dialogue in the notebook: not open.
			var open = ScriptableObject.CreateInstance<ActionIsNotebookOpen> ();
			Assert.Equal (1, Branch (open, 2));

			// The switch takes the note named by the list's first parameter; an unlisted one goes out past the notes.
			var choose = ScriptableObject.CreateInstance<ActionNotebookSwitch> ();
			var list = MakeList ("Switch", choose);
			var marks = new List<Mark> ();
			for (int i = 0; i < 2; i++)
			{
				marks.Add (ScriptableObject.CreateInstance<Mark> ());
				list.actions.Add (marks[i]);
			}
			// The switch's first ending is replaced and a second added, each leading to one Mark.
			choose.endings[0] = new ActionEnd (marks[0], list.actions);
			choose.endings.Add (new ActionEnd (marks[1], list.actions));
			list.useParameters = true;
			list.parameters.Add (new ActionParameter (0) { parameterType = ParameterType.String, stringValue = "Soothsayer" });
			list.Interact ();
			list.GetParameter (0).stringValue = "JaneDoe";
			list.Interact ();
			// Soothsayer took the first ending and JaneDoe the last: one run each.
			Assert.Equal (new[] { 1, 1 }, marks.ConvertAll (m => m.Runs));
		}
		finally
		{
			Notebook.Clues.Clear ();
			Notebook.PhoneNumbers.Clear ();
			Notebook.GreyedOutClues.Clear ();
		}
	}
	// An element of the menu, with a UI object named after it (under the menu's canvas) carrying the given components.
	static GameObject AddUI (Menu menu, MenuElement element, string title, params Type[] ui)
	{
		var go = new GameObject (title, typeof (RectTransform));
		go.transform.SetParent (menu.canvas.transform);
		foreach (Type t in ui)
		{
			go.AddComponent (t);
		}
		// The element's title is set to its UI object's name.
		element.title = title;
		menu.elements.Add (element);
		return go;
	}

	// The notebook as a scene has it: the Notebook on the GameEngine object; the "Notebook" menu (tabs, paging, inquiry button, background)
	// whose canvas holds its sizing, tabs and inquiry parts; the "Portraits" and "Subtitles" menus; the hotspot highlights; the characters' portraits. The menu starts on.
	static Notebook MakeNotebook (float fade = 0f)
	{
		// The notebook's statics as a new game has them (other tests may have left them set).
		Notebook.OnlyShowActivePage = Notebook.OnlyShowInquiry = false;
		// Each character already in the scene gets a 4 by 4 portrait texture, so the tests make
		// their characters before calling this.
		foreach (AC.Char c in UnityEngine.Object.FindObjectsOfType<AC.Char> ())
		{
			c.portraitIcon.texture = new Texture2D (4, 4);
		}
		var canvas = new GameObject ("NotebookCanvas", typeof (RectTransform));
		canvas.SetActive (false);
		var menu = NewMenu ("Notebook", canvas.AddComponent<Canvas> ());
		menu.fadeSpeed = fade;
		// Six buttons, each with an Image, a CustomButton and an "Arrow" child image.
		foreach (string name in new[] { "CluesTab", "ContactsTab", "TasksTab", "btnNoteLeft", "btnNoteRight", "HotspotInquiry" })
		{
			var button = ScriptableObject.CreateInstance<MenuButton> ();
			// The paging arrows stay on screen when hidden, only not clickable (their sizing reads their images).
			if (name.StartsWith ("btnNote"))
			{
				button.uiSelectableHideStyle = UISelectableHideStyle.DisableInteractability;
			}
			var ui = AddUI (menu, button, name, typeof (UnityEngine.UI.Image), typeof (CustomButton));
			new GameObject ("Arrow", typeof (RectTransform), typeof (UnityEngine.UI.Image)).transform.SetParent (ui.transform);
		}
		var background = AddUI (menu, ScriptableObject.CreateInstance<MenuPanel> (), "NotebookBackground", typeof (UnityEngine.UI.Image));
		// The inquiry button's own Image is its target graphic.
		var inquiryButton = canvas.transform.Find ("HotspotInquiry").GetComponent<CustomButton> ();
		inquiryButton.targetGraphic = inquiryButton.GetComponent<UnityEngine.UI.Image> ();
		canvas.AddComponent<Variables> ();
		var sizing = canvas.AddComponent<NotebookSizing> ();
		// One sprite serves for all four sizing sprites.
		sizing.arrowSpriteRegular = sizing.arrowSpriteBig = sizing.xSpriteRegular = sizing.xSpriteBig = MakeSprite ("Arrow");
		canvas.AddComponent<NotebookTabs> ();
		var inquiry = canvas.AddComponent<HotspotInquiryMode> ();
		inquiry.toDisableOnInquiry = background.GetComponent<UnityEngine.UI.Image> ();
		inquiry.inquiryButton = inquiryButton;
		inquiry.images = canvas.AddComponent<HotspotInquiryImages> ();
		// The slider moves the background panel towards the inquiry button's position.
		var slider = canvas.AddComponent<AnimatedRectTransformMove> ();
		slider.TargetTransform = background.GetComponent<RectTransform> ();
		slider.EndPosition = inquiryButton.GetComponent<RectTransform> ();
		inquiry.notebookSlider = slider;

		var portraitCanvas = new GameObject ("PortraitsCanvas", typeof (RectTransform));
		var portraits = NewMenu ("Portraits", portraitCanvas.AddComponent<Canvas> ());
		AddUI (portraits, ScriptableObject.CreateInstance<MenuGraphic> (), "PortraitLeft", typeof (UnityEngine.UI.Image));
		AddUI (portraits, ScriptableObject.CreateInstance<MenuGraphic> (), "PortraitRight", typeof (UnityEngine.UI.Image));
		var faces = portraitCanvas.AddComponent<Portraits> ();
		faces.m_LeftPortraitRoot = portraitCanvas.AddComponent<CanvasGroup> ();
		faces.m_RightPortraitRoot = new GameObject ("Right").AddComponent<CanvasGroup> ();
		new GameObject ("Highlights").AddComponent<HotspotHighlightsSwitcher> ();
		NewMenu ("Subtitles", null);
		// The Notebook is made last, on a new GameEngine object, once all its menus exist.
		return new GameObject ("GameEngine").AddComponent<Notebook> ();
	}

	// A list run in the background (the game stays in its normal state, where the hotspot highlights are left alone).
	static Cutscene Background (string name, AC.Action step)
	{
		var list = MakeList (name, step);
		list.actionListType = ActionListType.RunInBackground;
		return list;
	}

	[Fact]
	public void J_NoteEdit ()
	{
		KickStarter.CreateGameEngine ();
		new GameObject ("Kathy").AddComponent<Player> ();
		var notebook = MakeNotebook ();
		// The popup list is an asset whose one step is a Mark, so its Runs counts the popups.
		var popupStep = ScriptableObject.CreateInstance<Mark> ();
		notebook.NotePopupActionList = ScriptableObject.CreateInstance<ActionListAsset> ();
		notebook.NotePopupActionList.actions.Add (popupStep);
		notebook.NotePopupActionList.actionListType = ActionListType.RunInBackground;
		Notebook.Clues.Clear ();
		Notebook.PhoneNumbers.Clear ();
		try
		{
			var add = ScriptableObject.CreateInstance<ActionAddNote> ();
			add.Note = "Soothsayer";
			add.showPopup = true;
			// Adding with showPopup runs the popup list once.
			Background ("Add", add).Interact ();
			Assert.Equal (new[] { eClue.Soothsayer }, Notebook.Clues.All);
			Assert.Equal (1, popupStep.Runs);

			var replace = ScriptableObject.CreateInstance<ActionReplaceNote> ();
			replace.NoteOld = "Soothsayer";
			replace.NoteNew = "JaneDoe";
			Background ("Replace", replace).Interact ();
			Assert.Equal (new[] { eClue.JaneDoe }, Notebook.Clues.All);
			// Replace swaps the clue and records the old one as removed.
			Assert.Equal (new[] { eClue.Soothsayer }, Notebook.Clues.Removed);

			var remove = ScriptableObject.CreateInstance<ActionRemoveNote> ();
			remove.Note = "JaneDoe";
			Background ("Remove", remove).Interact ();
			Assert.Empty (Notebook.Clues.All);

			// A number once removed is not added again.
			var number = ScriptableObject.CreateInstance<ActionAddNote> ();
			number.bIsNumber = true;
			number.Number = "JohnTaylor";
			var addNumber = Background ("AddNumber", number);
			addNumber.Interact ();
			Assert.Equal (new[] { ePhoneNumber.JohnTaylor }, Notebook.PhoneNumbers.All);
			var dropNumber = ScriptableObject.CreateInstance<ActionRemoveNote> ();
			dropNumber.bIsNumber = true;
			dropNumber.Number = "JohnTaylor";
			Background ("DropNumber", dropNumber).Interact ();
			// Adding the removed number again leaves the list empty, and the popup count is still
			// 1.
			addNumber.Interact ();
			Assert.Empty (Notebook.PhoneNumbers.All);
			Assert.Equal (1, popupStep.Runs);
		}
		finally
		{
			Notebook.Clues.Clear ();
			Notebook.PhoneNumbers.Clear ();
		}
	}
	[Fact]
	public void J_NotebookOpenClose ()
	{
		KickStarter.CreateGameEngine ();
		new GameObject ("Kathy").AddComponent<Player> ();
		var debra = new GameObject ("Debra").AddComponent<NPC> ();
		// The menu fades at 0.25, so closing takes some frames.
		var notebook = MakeNotebook (0.25f);
		var menu = PlayerMenus.GetMenuWithName ("Notebook");

		// On the tasks page, waiting until it is on.
		var open = ScriptableObject.CreateInstance<ActionOpenNotebook> ();
		open.m_bShowTasks = true;
		open.willWait.Value = true;
		var openList = Background ("Open", open);
		openList.Interact ();
		// The tasks page, the menu on at once, only that page shown.
		Assert.Equal (eNoteType.Task, Notebook.CurrentPage);
		Assert.True (menu.IsOn ());
		Assert.True (Notebook.OnlyShowActivePage);

		// For a character: the clues, only that page.
		open.m_bShowTasks = false;
		// With DialogChar set: the clue page, in dialogue with Debra.
		open.DialogChar.Object = debra;
		openList.Interact ();
		Assert.Equal (eNoteType.Clue, Notebook.CurrentPage);
		Assert.Same (debra, notebook.GetDialogChar ());
		Assert.True (Notebook.OnlyShowActivePage);
		Assert.True (Notebook.IsInDialog);
		// The query (J-NoteQueries), run in the background: open in dialogue, with any character or the one asked; not with another.
		var isOpen = ScriptableObject.CreateInstance<ActionIsNotebookOpen> ();
		// Builds a new branch list on each call, so the marks start at zero and the first with a
		// run is the output taken.
		int Query ()
		{
			var list = MakeBranchList (isOpen, 2, out List<Mark> marks);
			list.actionListType = ActionListType.RunInBackground;
			list.Interact ();
			return marks.FindIndex (m => m.Runs > 0);
		}
		Assert.Equal (0, Query ());
		// With checkChar Debra, the dialogue character, it is still output 0; with Andrea, 1.
		isOpen.checkChar = debra;
		Assert.Equal (0, Query ());
		isOpen.checkChar = new GameObject ("Andrea").AddComponent<NPC> ();
		Assert.Equal (1, Query ());

		// Closing, once faded in, waits for the fade out.
		Engine.Frames (20);
		var hide = ScriptableObject.CreateInstance<ActionNotebookHide> ();
		hide.willWait.Value = true;
		var hideList = Background ("Hide", hide);
		hideList.Interact ();
		// Six frames in, the hide still waits on the fade out; within 30 more it ends with the
		// menu off and the dialogue over.
		Engine.Frames (6);
		Assert.True (hideList.AreActionsRunning ());
		Assert.True (Engine.RunUntil (() => !hideList.AreActionsRunning (), 30));
		Assert.True (menu.IsOff ());
		Assert.False (Notebook.IsInDialog);
		// And opens again.
		openList.Interact ();
		Assert.True (menu.IsOn ());
	}

	[Fact]
	public void J_NotebookOpenClose_InquiryOnly ()
	{
		KickStarter.CreateGameEngine ();
		new GameObject ("Kathy").AddComponent<Player> ();
		var debra = new GameObject ("Debra").AddComponent<NPC> ();
		var notebook = MakeNotebook ();
		var menu = PlayerMenus.GetMenuWithName ("Notebook");
		// The background panel, which inquiry mode disables.
		var background = (MenuPanel)menu.GetElementWithName ("NotebookBackground");
		var inquiry = ScriptableObject.CreateInstance<ActionHotspotInquiry> ();
		inquiry.DialogChar.Object = debra;
		var list = Background ("Inquiry", inquiry);

		// Inquiry with Debra: inquiry-only mode, her as dialogue character, the background
		// disabled, the menu on.
		list.Interact ();
		Assert.True (Notebook.OnlyShowInquiry);
		Assert.True (Notebook.IsInInquiryMode);
		Assert.Same (debra, notebook.GetDialogChar ());
		Assert.False (background.panel.enabled);
		Assert.True (menu.IsOn ());

		// With showInquiry false it leaves inquiry mode, clears the character and turns the menu
		// off.
		inquiry.showInquiry = false;
		list.Interact ();
		Assert.False (Notebook.OnlyShowInquiry);
		Assert.False (Notebook.IsInInquiryMode);
		Assert.Null (notebook.GetDialogChar ());
		Assert.True (menu.IsOff ());
	}
}
