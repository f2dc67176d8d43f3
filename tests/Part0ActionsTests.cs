// Jobs of ../shared/jobs/part0.md (from its end backward; the AC Actions run through the AC stand-in's ActionList runner).
using System;
using System.Collections;
using System.Collections.Generic;
using AC;
using UnityEngine;
using Xunit;

public class Part0ActionsTests : EngineTest
{
	static Sprite MakeSprite (string name)
	{
		var sprite = Sprite.Create (new Texture2D (4, 4) { name = name }, new Rect (0f, 0f, 4f, 4f), Vector2.zero);
		sprite.name = name;
		return sprite;
	}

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
		light.spotAngleInner = 30f;
		light.spotAngleOuter = 60f;
		light.midpoint = MakePoint ("Mid", new Vector3 (position.x, 1f, 0f), light.transform);
		light.frontEdge = MakePoint ("Front", new Vector3 (position.x, 0f, 0f), light.transform);
		light.backEdge = MakePoint ("Back", new Vector3 (position.x, 2f, 0f), light.transform);
		return light;
	}

	static PolygonCollider2D MakePolygon (string name, float x0, float y0, float x1, float y1)
	{
		var poly = new GameObject (name).AddComponent<PolygonCollider2D> ();
		poly.points = new[] { new Vector2 (x0, y0), new Vector2 (x1, y0), new Vector2 (x1, y1), new Vector2 (x0, y1) };
		return poly;
	}

	static Cutscene MakeList (string name, params AC.Action[] actions)
	{
		var list = new GameObject (name).AddComponent<Cutscene> ();
		list.actions.AddRange (actions);
		return list;
	}

	// A step that stays running for the given number of runs.
	class Hold : AC.Action
	{
		public int Runs, Until = 1000;
		public override float Run ()
		{
			Runs++;
			isRunning = Runs < Until;
			return isRunning ? -1f : 0f;
		}
	}

	[Fact]
	public void J_DynamicLightShadow ()
	{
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
		kathy.SetActive (false);
		var lighting = kathy.AddComponent<DynamicLighting> ();
		lighting.characterRenderer = body;
		lighting.DynamicLightMaterial = lit;
		var shade = kathy.AddComponent<DynamicShadow> ();
		shade.characterRenderer = body;
		shade.characterShadow = shadow;
		kathy.SetActive (true);
		Engine.Frame ();

		var used = body.sharedMaterial;
		Assert.NotSame (basic, used);
		Assert.NotSame (lit, used);
		Assert.Equal (2, used.GetInteger ("_LightsCount"));
		Assert.Equal ((Vector4)near.transform.position, used.GetVectorArray ("_LightPositions")[0]);
		Assert.Equal (new[] { 360f, 30f * Mathf.Deg2Rad, 0f }, used.GetFloatArray ("_SpotAnglesInner"));

		// The near light, 2.5 away with size 5, at full shadow depth: 1 - 0.75; its midpoint is straight above, so the angle is half a turn.
		var m = shadow.material;
		Assert.Equal (2, m.GetInteger ("_LightsCount"));
		Assert.Equal (0.25f, m.GetFloatArray ("_Distances")[0], 4);
		Assert.Equal (Mathf.PI, m.GetFloatArray ("_Angles")[0], 4);
		Assert.Equal (new Vector2 (20f, 15f), new Vector2 (m.GetFloat ("_Width"), m.GetFloat ("_Height")));

		body.sprite = null;
		Engine.Frame ();
		Assert.Equal (0f, m.GetFloat ("_Width"));
	}

	[Fact]
	public void J_DynamicLightShadow_SpotAngleAndOverrides ()
	{
		var spot = MakeLight ("Spot", new Vector3 (0f, 2.5f, 0f), true);
		spot.transform.rotation = Quaternion.Euler (0f, 0f, 180f);
		var kathy = new GameObject ("Kathy");
		var body = new GameObject ("Body").AddComponent<SpriteRenderer> ();
		body.transform.SetParent (kathy.transform);
		var idle = MakeSprite ("Kathy_Idle_D");
		body.sprite = idle;
		var shadow = new GameObject ("Shadow").AddComponent<SpriteRenderer> ();
		shadow.transform.SetParent (kathy.transform);
		var data = ScriptableObject.CreateInstance<CharacterShadowData> ();
		data.GeneralOffset = new Vector2 (1f, 0f);
		data.Shadows.Add (new ShadowInfo { Sprite = idle, Size = new Vector2 (8f, 4f), Offset = new Vector2 (2f, 3f) });
		kathy.SetActive (false);
		var shade = kathy.AddComponent<DynamicShadow> ();
		shade.characterRenderer = body;
		shade.characterShadow = shadow;
		shade.ShadowData = data;
		kathy.SetActive (true);
		body.flipX = true;
		Engine.Frame ();

		// Straight down the spot's axis: fully inside the inner cone.
		var m = shadow.material;
		Assert.Equal (0.25f, m.GetFloatArray ("_Distances")[0], 4);
		Assert.Equal (8f, m.GetFloat ("_Width"));
		Assert.Equal (new Vector3 (-3f, 3f, 0f), shadow.transform.localPosition);

		// 45 degrees off the axis: past the outer half-angle of 30, so no shadow.
		kathy.transform.position = new Vector3 (2.5f, 0f, 0f);
		Engine.Frame ();
		Assert.Equal (1f, m.GetFloatArray ("_Distances")[0], 4);
	}

	[Fact]
	public void J_DebugWalk ()
	{
		KickStarter.CreateGameEngine ();
		var kathy = new GameObject ("Kathy").AddComponent<Player> ();
		var walk = new GameObject ("DebugWalk").AddComponent<DebugWalkBetweenPoints> ();
		walk.markerA = MakePoint ("A", new Vector3 (2f, 0f, 0f));
		walk.markerQ = MakePoint ("Q", new Vector3 (-1f, 1f, 0f));
		Engine.Frame ();

		Engine.SetKey (KeyCode.A, true);
		Engine.Frame ();
		Engine.SetKey (KeyCode.A, false);
		Assert.Equal (CharState.Move, kathy.charState);
		Assert.True (Engine.RunUntil (() => kathy.charState == CharState.Idle));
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
		Assert.Equal (1f, slid.x, 4);
		Assert.Equal (0.25f + 0.2f / (float)Math.Sqrt (5.0), slid.y, 4);

		// The edge is more than 0.8 away: stay where it is.
		Assert.Equal (new Vector3 (-4f, 0f, 0f), ControllerNavigationValidator.GetValidNavMeshPosition (mesh, new Vector3 (-4f, 0f, 0f), new Vector3 (2f, 0f, 0f)));

		// No hole: the mesh's closest point.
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
		gate.AddComponent<ConstantID> ().constantID = 55;

		var link = new ConstantGameObject ();
		Assert.False (link.HasConnection);
		Assert.Equal ("", link.Name);
		link.Object = door;
		Assert.True (link.HasConnection);
		Assert.Same (door, link.LoadRuntime ());
		link.Object = gate;
		Assert.Equal ("Door", link.Name);
		Assert.Same (gate, link.LoadRuntime (null, true));

		var byId = new ConstantGameObject { ConstantID = 55 };
		Assert.Same (gate, byId.LoadRuntime ());
		var parameters = new List<ActionParameter> { new ActionParameter (2) { parameterType = ParameterType.GameObject, gameObject = door } };
		Assert.Same (door, new ConstantGameObject { ParameterID = 2, ConstantID = 55 }.LoadRuntime (parameters));

		// A component link whose Object is reassigned reloads.
		var comp = new ConstantComponent<Transform> { Object = door.transform };
		Assert.Same (door.transform, comp.LoadRuntime ());
		comp.Object = gate.transform;
		Assert.Same (gate.transform, comp.LoadRuntime ());
	}

	[Fact]
	public void J_ConstantRefs_RunsAndStopsTheList ()
	{
		KickStarter.CreateGameEngine ();
		var step = ScriptableObject.CreateInstance<Hold> ();
		var scene = MakeList ("Scene", step);
		var assetStep = ScriptableObject.CreateInstance<Hold> ();
		var asset = ScriptableObject.CreateInstance<ActionListAsset> ();
		asset.actions.Add (assetStep);
		var both = new ConstantActionList ();
		Assert.False (both.HasConnectedAL);
		Assert.Null (both.LoadRuntime ());
		both.SceneAL.Object = scene;
		both.AssetAL.Object = asset;

		// The scene list wins for running.
		Assert.Same (scene, both.LoadRuntime ());
		both.Run ();
		Assert.True (both.IsRunning ());
		Assert.Equal (1, step.Runs);
		Assert.Equal (0, assetStep.Runs);
		AdvGame.RunActionListAsset (asset);
		Engine.Frames (2);
		Assert.Equal (3, step.Runs);

		// Stop ends both.
		both.Stop ();
		Assert.False (both.IsRunning ());
		Assert.False (KickStarter.actionListAssetManager.IsListRunning (asset));
		int runs = assetStep.Runs;
		Engine.Frames (2);
		Assert.Equal (3, step.Runs);
		Assert.Equal (runs, assetStep.Runs);

		var assetOnly = new ConstantActionList ();
		assetOnly.AssetAL.Object = asset;
		asset.canRunMultipleInstances = true;
		Assert.True (assetOnly.canRunMultipleInstances);
		Assert.False (both.canRunMultipleInstances);
		assetOnly.Run ();
		Assert.True (assetOnly.IsRunning ());
	}
}
