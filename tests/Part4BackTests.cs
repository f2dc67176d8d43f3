// Jobs of ../shared/jobs/part4.md, from its end backward.
using System.Collections.Generic;
using System.Linq;
using AC;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Xunit;

public class Part4BackTests : EngineTest
{
	static Sprite MakeSprite (string name, int width, int height)
	{
		var sprite = Sprite.Create (new Texture2D (width, height), new Rect (0f, 0f, width, height), new Vector2 (0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	static List<string> CaptureLog ()
	{
		var log = new List<string> ();
		Application.logMessageReceived += (text, stack, type) => log.Add (type + ": " + text);
		return log;
	}

	// A scene ActionList that runs the given waitable script and waits for it.
	static ActionList WaitableList (string name, WaitableScript script)
	{
		var run = ScriptableObject.CreateInstance<ActionRunWaitableScript> ();
		run.WaitableScript = script;
		run.willWait.Value = true;
		var list = new GameObject (name).AddComponent<ActionList> ();
		list.actions.Add (run);
		return list;
	}

	[Fact]
	public void J_Rope ()
	{
		var start = new GameObject ("RopeStart");
		start.AddComponent<Rigidbody2D> ();
		var startJoint = start.AddComponent<HingeJoint2D> ();
		var end = new GameObject ("RopeEnd").AddComponent<Rigidbody2D> ();
		end.transform.position = new Vector3 (0f, -3f, 0f);
		var prefab = new GameObject ("Segment");
		prefab.AddComponent<Rigidbody2D> ();
		var segment = prefab.AddComponent<RopeSegment> ();
		segment.Joint = prefab.AddComponent<HingeJoint2D> ();
		var art = new GameObject ("Art");
		art.transform.SetParent (prefab.transform);
		segment.SpriteRenderer = art.AddComponent<SpriteRenderer> ();
		segment.SpriteRenderer.sprite = MakeSprite ("Rope", 50, 50);
		var rope = new GameObject ("Rope").AddComponent<RopeGenerator> ();
		rope.RopePrefab = prefab;
		rope.Length = 3f;
		rope.SegmentMaxLength = 1f;
		rope.RopeStart = start.GetComponent<Rigidbody2D> ();
		rope.RopeEnd = end;
		rope.SortingOrder = 4;

		rope.GenerateRope ();
		rope.GenerateRope ();
		Assert.Equal (3, rope.transform.childCount);
		var segments = Enumerable.Range (0, 3).Select (i => rope.transform.Find ("Segment " + i).GetComponent<RopeSegment> ()).ToArray ();
		Assert.Equal (new Vector3 (0f, -1.8f, 0f), segments[2].transform.position);
		Assert.Same (segments[0].GetComponent<Rigidbody2D> (), startJoint.connectedBody);
		Assert.Same (segments[1].GetComponent<Rigidbody2D> (), segments[0].Joint.connectedBody);
		Assert.Same (segments[2].GetComponent<Rigidbody2D> (), segments[1].Joint.connectedBody);
		Assert.Same (end, segments[2].Joint.connectedBody);
		// Each 1-unit segment stretches a 0.5-unit sprite twice and hangs 0.9 below its joint.
		Assert.Equal (2f, segments[1].SpriteRenderer.transform.localScale.y, 3);
		Assert.Equal (4, segments[1].SpriteRenderer.sortingOrder);
		Assert.Equal (new Vector2 (0f, -0.9f), segments[1].Joint.anchor);

		Engine.Frame ();
		Assert.Equal (1f, segments[0].SpriteRenderer.size.y, 3);
		Assert.Equal (1.3f, segments[2].SpriteRenderer.size.y, 3);
	}

	// A menu on its own canvas (inactive until the menu is on), with a UI Button named after each element.
	static Menu MakeMenu (string title, Canvas canvas, params MenuElement[] elements)
	{
		foreach (MenuElement element in elements)
		{
			var ui = new GameObject (element.title, typeof (RectTransform));
			ui.transform.SetParent (canvas.transform);
			ui.AddComponent<Button> ().image = ui.AddComponent<Image> ();
		}
		var menu = ScriptableObject.CreateInstance<Menu> ();
		menu.title = title;
		menu.canvas = canvas;
		menu.elements.AddRange (elements);
		KickStarter.menuManager.menus.Add (menu);
		return menu;
	}

	static Canvas MakeCanvas (string name)
	{
		var go = new GameObject (name, typeof (RectTransform));
		go.SetActive (false);
		return go.AddComponent<Canvas> ();
	}

	[Fact]
	public void J_RememberStates ()
	{
		KickStarter.CreateGameEngine ();
		var animator = new GameObject ("Sign").AddComponent<Animator> ();
		var switchObject = new GameObject ("SignSwitch");
		switchObject.SetActive (false);
		var behaviours = switchObject.AddComponent<BehavioursSwitch> ();
		behaviours.Behaviours.Add (animator);
		var rememberSwitch = switchObject.AddComponent<RememberBehavioursState> ();
		switchObject.SetActive (true);
		behaviours.TurnOn ();
		string saved = rememberSwitch.SaveData ();
		behaviours.TurnOff ();
		rememberSwitch.LoadData (saved, true);
		Assert.True (behaviours.IsEnabled);
		Assert.True (animator.enabled);

		// The inventory menu's canvas holds the exit arrow's state for the "ReturnArrow" menu.
		var arrow = ScriptableObject.CreateInstance<MenuButton> ();
		arrow.title = "Arrow";
		Menu arrowMenu = MakeMenu ("ReturnArrow", MakeCanvas ("ReturnArrowCanvas"), arrow);
		Canvas inventoryCanvas = MakeCanvas ("InventoryCanvas");
		var exit = inventoryCanvas.gameObject.AddComponent<ExitArrowMenu> ();
		var rememberArrow = inventoryCanvas.gameObject.AddComponent<RememberExitArrowMenu> ();
		Menu inventory = MakeMenu ("Inventory", inventoryCanvas);
		new GameObject ("ExitArrow").AddComponent<ExitArrowState> ();
		inventory.TurnOn (false);
		Assert.True (arrowMenu.IsOn ());

		saved = rememberArrow.SaveData ();
		exit.HideArrow ();
		Assert.False (arrowMenu.IsOn ());
		rememberArrow.LoadData (saved, true);
		Assert.True (exit.IsVisible);
		Assert.True (arrowMenu.IsOn ());
		exit.HideArrow ();
		saved = rememberArrow.SaveData ();
		exit.ShowArrow ();
		rememberArrow.LoadData (saved, true);
		Assert.False (exit.IsVisible);
		Assert.False (arrowMenu.IsOn ());
	}

	// A pane that breaks at the second crack; its BreakGlass runs the break sequence.
	class Pane
	{
		public GlassHits Glass;
		public RunGlassHit Hit;
		public RunGlassBreak Break;
		public ActionList HitList, BreakList;
	}

	static Pane MakePane ()
	{
		KickStarter.CreateGameEngine ();
		var camera = new GameObject ("MainCamera");
		camera.AddComponent<Camera> ();
		camera.AddComponent<MainCamera> ();
		var pane = new Pane ();
		var glassObject = new GameObject ("Glass");
		glassObject.SetActive (false);
		pane.Glass = glassObject.AddComponent<GlassHits> ();
		pane.Glass.NumberOfHitsToBreak = 2;
		pane.Glass.HitTemplate = new GameObject ("Crack");
		pane.Glass.Cracks = new GameObject ("Cracks").AddComponent<SpriteRenderer> ();
		pane.Glass.BorderMask = new GameObject ("Border").AddComponent<SpriteRenderer> ();
		pane.Glass.BreakGlass = glassObject.AddComponent<CallAL> ();
		glassObject.AddComponent<ConstantID> ().constantID = 12;
		glassObject.AddComponent<RememberGlassHits> ().constantID = 12;
		glassObject.SetActive (true);

		var eric = new GameObject ("Eric");
		eric.transform.position = new Vector3 (1f, 2f, 0f);
		pane.Hit = new GameObject ("Hit").AddComponent<RunGlassHit> ();
		pane.Hit.GlassHits = pane.Glass;
		pane.Hit.EricTransform = eric.transform;
		pane.Hit.HitParticles = new GameObject ("HitFX").AddComponent<ParticleSystemFrameRate> ();
		pane.Break = new GameObject ("Break").AddComponent<RunGlassBreak> ();
		pane.Break.GlassHits = pane.Glass;
		pane.Break.BreakTemplate = new GameObject ("BigCrack");
		pane.Break.GlassMinPosition = new GameObject ("Min").transform;
		pane.Break.GlassMaxPosition = new GameObject ("Max").transform;
		pane.Break.GlassMaxPosition.position = new Vector3 (4f, 3f, 0f);
		pane.HitList = WaitableList ("HitList", pane.Hit);
		pane.BreakList = WaitableList ("BreakList", pane.Break);
		pane.Glass.BreakGlass.SceneALToRun = pane.BreakList;
		// The threshold takes NumberOfHitsToBreak when the pane is cleared.
		pane.Glass.ClearHits ();
		return pane;
	}

	[Fact]
	public void J_Glass ()
	{
		var pane = MakePane ();
		Application.targetFrameRate = 60;

		pane.HitList.Interact ();
		Assert.Equal (new[] { new Vector2 (1f, 2f) }, pane.Glass.HitPositions);
		Assert.Equal (new Vector3 (1f, 2f, 10f), pane.Glass.transform.GetChild (0).position);
		Assert.Equal (new Vector3 (1f, 2f, 0f), pane.Hit.HitParticles.transform.position);
		Assert.True (KickStarter.mainCamera.IsShaking ());
		Assert.False (KickStarter.actionListManager.IsListRunning (pane.HitList));
		Engine.Frames (15);
		Assert.Equal (0.5f, pane.Glass.BorderMask.color.a, 3);
		Assert.False (KickStarter.actionListManager.IsListRunning (pane.BreakList));

		// The second crack breaks the pane: 30 random cracks inside the box, then all hidden.
		pane.HitList.Interact ();
		Assert.True (KickStarter.actionListManager.IsListRunning (pane.BreakList));
		Engine.Frames (10);
		Assert.Equal (2, pane.Glass.HitPositions.Count);
		Assert.True (Engine.RunUntil (() => !KickStarter.actionListManager.IsListRunning (pane.BreakList), 120));
		Assert.Equal (32, pane.Glass.HitPositions.Count);
		Assert.All (pane.Glass.HitPositions.Skip (2), p => Assert.True (p.x >= 0f && p.x <= 4f && p.y >= 0f && p.y <= 3f));
		Assert.Equal (32, pane.Glass.transform.childCount);
		Assert.All (Enumerable.Range (0, 32), i => Assert.False (pane.Glass.transform.GetChild (i).gameObject.activeSelf));
		Assert.Equal (0f, pane.Glass.BorderMask.color.a);
	}

	[Fact]
	public void J_Glass_SavedCracksComeBack ()
	{
		var pane = MakePane ();
		pane.HitList.Interact ();
		var remember = pane.Glass.GetComponent<RememberGlassHits> ();
		string saved = remember.SaveData ();

		pane.Glass.ClearHits ();
		Engine.Frame ();
		Assert.Equal (0, pane.Glass.transform.childCount);
		remember.LoadData (saved, true);
		Assert.Equal (new[] { new Vector2 (1f, 2f) }, pane.Glass.HitPositions);
		Assert.Equal (new Vector3 (1f, 2f, 10f), pane.Glass.transform.GetChild (0).position);
		// Loading sets the border at once: one crack of two.
		Assert.Equal (0.5f, pane.Glass.BorderMask.color.a);

		remember.savePrevented = true;
		saved = remember.SaveData ();
		pane.Glass.ClearHits ();
		remember.LoadData (saved, true);
		Assert.Empty (pane.Glass.HitPositions);
	}
}
