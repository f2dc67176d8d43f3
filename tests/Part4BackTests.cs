// Jobs of ../shared/jobs/part4.md, from its end backward.
using System.Collections.Generic;
using System.Linq;
using AC;
using PowerTools;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Xunit;

/// <summary>
/// Each fact builds its scene objects by hand and then drives them with Engine.Frame, Frames and
/// RunUntil. The timing checks read 30 frames as half a second, so they run at 60 frames a second;
/// the frame-count comments below convert at that rate.
/// </summary>
public class Part4BackTests : EngineTest
{
	// A scene ActionList that runs the given waitable script and waits for it.
	static ActionList WaitableList (string name, WaitableScript script)
	{
		// The run action holds the script, and willWait asks it to wait for the script to finish.
		// The glass facts read the result through IsListRunning.
		var run = ScriptableObject.CreateInstance<ActionRunWaitableScript> ();
		run.WaitableScript = script;
		run.willWait.Value = true;
		// The list is a scene component, so callers can start it with Interact and stop it with
		// Skip directly.
		var list = new GameObject (name).AddComponent<ActionList> ();
		list.actions.Add (run);
		return list;
	}

	[Fact]
	public void J_Rope ()
	{
		// The start body carries a HingeJoint2D whose connectedBody the generator fills with the
		// first segment.
		var start = new GameObject ("RopeStart");
		start.AddComponent<Rigidbody2D> ();
		var startJoint = start.AddComponent<HingeJoint2D> ();
		// The end body hangs 3 units below the start, which matches the rope's Length of 3.
		var end = new GameObject ("RopeEnd").AddComponent<Rigidbody2D> ();
		end.transform.position = new Vector3 (0f, -3f, 0f);
		// The prefab is the template for each segment: a body, a RopeSegment with its own hinge,
		// and a child sprite whose scale and size the generator adjusts.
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
		// A Length of 3 with a SegmentMaxLength of 1 gives three segments of one unit each, which
		// is the child count checked below.
		rope.Length = 3f;
		rope.SegmentMaxLength = 1f;
		rope.RopeStart = start.GetComponent<Rigidbody2D> ();
		rope.RopeEnd = end;
		rope.SortingOrder = 4;

		// The rope is generated twice to show that a second call replaces the segments rather than
		// adding three more; the child count stays at 3.
		rope.GenerateRope ();
		rope.GenerateRope ();
		Assert.Equal (3, rope.transform.childCount);
		// Segments are named by index, "Segment 0" to "Segment 2", and are fetched in that order
		// so the array follows the chain.
		var segments = Enumerable.Range (0, 3).Select (i => rope.transform.Find ("Segment " + i).GetComponent<RopeSegment> ()).ToArray ();
		// The -1.8 is 2 × -0.9: the per-segment drop applied twice.
		Assert.Equal (new Vector3 (0f, -1.8f, 0f), segments[2].transform.position);
		// The joints form one chain: the start's joint to segment 0, each segment's joint to the
		// next, and the last segment's joint to the end body.
		Assert.Same (segments[0].GetComponent<Rigidbody2D> (), startJoint.connectedBody);
		Assert.Same (segments[1].GetComponent<Rigidbody2D> (), segments[0].Joint.connectedBody);
		Assert.Same (segments[2].GetComponent<Rigidbody2D> (), segments[1].Joint.connectedBody);
		Assert.Same (end, segments[2].Joint.connectedBody);
		// Each 1-unit segment stretches a 0.5-unit sprite twice and hangs 0.9 below its joint.
		Assert.Equal (2f, segments[1].SpriteRenderer.transform.localScale.y, 3);
		// The rope's SortingOrder of 4 reaches each segment's sprite renderer.
		Assert.Equal (4, segments[1].SpriteRenderer.sortingOrder);
		Assert.Equal (new Vector2 (0f, -0.9f), segments[1].Joint.anchor);

		// One frame lets the segments size their sprites. The first keeps its one-unit length,
		// while the last is drawn at 1.3, longer than the others.
		Engine.Frame ();
		Assert.Equal (1f, segments[0].SpriteRenderer.size.y, 3);
		Assert.Equal (1.3f, segments[2].SpriteRenderer.size.y, 3);
	}

	static Canvas MakeCanvas (string name)
	{
		// The object starts inactive, so components added before it is switched on see their
		// settings when they wake.
		var go = new GameObject (name, typeof (RectTransform));
		go.SetActive (false);
		return go.AddComponent<Canvas> ();
	}

	[Fact]
	public void J_RememberStates ()
	{
		KickStarter.CreateGameEngine ();
		var animator = new GameObject ("Sign").AddComponent<Animator> ();
		// The switch object is inactive while its components are added. RememberBehavioursState
		// therefore wakes with the BehavioursSwitch already holding the animator.
		var switchObject = new GameObject ("SignSwitch");
		switchObject.SetActive (false);
		var behaviours = switchObject.AddComponent<BehavioursSwitch> ();
		behaviours.Behaviours.Add (animator);
		var rememberSwitch = switchObject.AddComponent<RememberBehavioursState> ();
		switchObject.SetActive (true);
		// The switch is saved while on and then turned off. Loading must bring back both the
		// switch's own flag and the animator it drives.
		behaviours.TurnOn ();
		string saved = rememberSwitch.SaveData ();
		behaviours.TurnOff ();
		rememberSwitch.LoadData (saved, true);
		Assert.True (behaviours.IsEnabled);
		Assert.True (animator.enabled);

		// The inventory menu's canvas holds the exit arrow's state for the "ReturnArrow" menu.
		Menu arrowMenu = MakeMenu ("ReturnArrow", MakeElement<MenuButton> ("Arrow"));
		// The exit arrow and its remember component live on the inventory canvas, which stays
		// inactive until the inventory menu is made from it.
		Canvas inventoryCanvas = MakeCanvas ("InventoryCanvas");
		var exit = inventoryCanvas.gameObject.AddComponent<ExitArrowMenu> ();
		var rememberArrow = inventoryCanvas.gameObject.AddComponent<RememberExitArrowMenu> ();
		Menu inventory = NewMenu ("Inventory", inventoryCanvas);
		// With an ExitArrowState object in the scene, turning the inventory menu on also turns the
		// ReturnArrow menu on, as the next assert shows.
		new GameObject ("ExitArrow").AddComponent<ExitArrowState> ();
		inventory.TurnOn (false);
		Assert.True (arrowMenu.IsOn ());

		// The arrow is saved while visible and then hidden. Loading restores both IsVisible and
		// the ReturnArrow menu.
		saved = rememberArrow.SaveData ();
		exit.HideArrow ();
		Assert.False (arrowMenu.IsOn ());
		rememberArrow.LoadData (saved, true);
		Assert.True (exit.IsVisible);
		Assert.True (arrowMenu.IsOn ());
		// The reverse case: the arrow is saved while hidden, shown, and then loading hides it
		// again together with its menu.
		exit.HideArrow ();
		saved = rememberArrow.SaveData ();
		exit.ShowArrow ();
		rememberArrow.LoadData (saved, true);
		Assert.False (exit.IsVisible);
		Assert.False (arrowMenu.IsOn ());
	}

	static GameObject Child (GameObject parent, string name)
	{
		// Builds a named object under a parent. Many of the hierarchies below are made with it.
		var go = new GameObject (name);
		go.transform.SetParent (parent.transform);
		return go;
	}

	[Fact]
	public void J_AmbientFX ()
	{
		// Street lights: a child plays its one-second clip every 1.5 s, never the same twice running.
		var lights = new GameObject ("Lights");
		// The lights parent stays inactive until all three lamps and RandomizeLight are in place.
		// Its start-up then sees every lamp and the 1.5 s spacing.
		lights.SetActive (false);
		var lamps = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			lamps[i] = Child (lights, "Lamp" + i);
			lamps[i].AddComponent<Animator> ();
			// Each lamp's SpriteAnim gets its own default clip, named by index.
			lamps[i].AddComponent<SpriteAnim> ().DefaultAnim = new AnimationClip { name = "Blink" + i };
		}
		lights.AddComponent<RandomizeLight> ().TimeBetweenStarts = 1.5f;
		lights.SetActive (true);
		// There are two far and three close vehicle objects. After one frame, exactly one of each
		// group is active.
		var far = new[] { new GameObject ("Far0"), new GameObject ("Far1") };
		var close = new[] { new GameObject ("Close0"), new GameObject ("Close1"), new GameObject ("Close2") };
		var vehicles = new GameObject ("Vehicles").AddComponent<RandomizeVehicles> ();
		vehicles.farVehicles = far;
		vehicles.closeVehicles = close;
		var rear = new GameObject ("Car");
		var rearLight = Child (rear, "RearLight");
		rearLight.AddComponent<SpriteRenderer> ();
		// The flicker component sits on the car, and its rear light is a child sprite that must
		// start off.
		rear.AddComponent<RearLightFlicker> ();

		Engine.Frame ();
		Assert.Single (far, v => v.activeSelf);
		Assert.Single (close, v => v.activeSelf);
		Assert.False (rearLight.activeSelf);
		// Ten frames in (about 0.17 s) the light is still off. It must come on within the next 40
		// frames.
		Engine.Frames (9);
		Assert.False (rearLight.activeSelf);
		Assert.True (Engine.RunUntil (() => rearLight.activeSelf, 40));

		// Every lamp's own default clip runs first; once they end, one lamp lights every 1.5 s.
		Assert.True (Engine.RunUntil (() => lamps.All (l => !l.activeSelf), 40));
		var picks = new List<int> ();
		// 450 frames at 60 a second are 7.5 s, which at one start every 1.5 s gives exactly five
		// starts.
		for (int f = 0; f < 450; f++)
		{
			// Taking a snapshot before each frame lets the loop record rising edges only. A lamp
			// is counted once when it lights, not on every frame it stays lit.
			bool[] before = lamps.Select (l => l.activeSelf).ToArray ();
			Engine.Frame ();
			picks.AddRange (Enumerable.Range (0, 3).Where (i => lamps[i].activeSelf && !before[i]));
			// On no frame is more than one lamp lit.
			Assert.True (lamps.Count (l => l.activeSelf) <= 1);
		}
		Assert.Equal (5, picks.Count);
		// Each pair of consecutive picks differs, so no lamp is chosen twice in a row.
		Assert.All (Enumerable.Range (1, 4), i => Assert.NotEqual (picks[i - 1], picks[i]));
	}

	[Fact]
	public void J_AmbientFX_PipesFillOneByOne ()
	{
		var pipes = new GameObject ("Pipes");
		var pipeRenderers = new[] { Child (pipes, "Pipe0").AddComponent<SpriteRenderer> (), Child (pipes, "Pipe1").AddComponent<SpriteRenderer> () };
		var pipesAnimation = pipes.AddComponent<PipesAnimation> ();
		// One second draws a pipe, half a second separates pipes, and one second passes before
		// clearing. Sorting orders start at 5.
		pipesAnimation.TimePerPipe = 1f;
		pipesAnimation.DelayBetweenPipes = 0.5f;
		pipesAnimation.DelayBeforeClear = 1f;
		pipesAnimation.BaseOrderInLayer = 5;

		Engine.Frame ();
		// The two pipes take orders 5 and 6. The values are sorted because which pipe gets which
		// order is not checked here.
		Assert.Equal (new[] { 5, 6 }, pipeRenderers.Select (p => p.sortingOrder).OrderBy (o => o));
		// Assert.Single returns the one pipe being drawn, and the checks that follow track that
		// pipe.
		SpriteRenderer pipe = Assert.Single (pipeRenderers, p => p.gameObject.activeSelf);
		Engine.Frames (30);
		// 30 frames are 0.5 s, so with a TimePerPipe of 1 the material's AnimateTime is near 0.5.
		Assert.InRange (pipe.material.GetFloat ("AnimateTime"), 0.45f, 0.55f);
		Engine.Frames (30);
		// At 60 frames (1 s) the first pipe is fully drawn and is still the only one shown,
		// because the half-second pause has not yet passed.
		Assert.Single (pipeRenderers, p => p.gameObject.activeSelf);
		Assert.True (pipe.material.GetFloat ("AnimateTime") >= 0.98f);

		// The second pipe follows the pause; a second after both are drawn (3 s) they are cleared and one starts again.
		Assert.True (Engine.RunUntil (() => pipeRenderers.All (p => p.gameObject.activeSelf), 40));
		// The second pipe appears about 1.5 s in: one second of drawing plus the 0.5 s pause.
		Assert.InRange (Time.time, 1.45f, 1.6f);
		// A return to a single lit pipe means both pipes were cleared and a new cycle began. This
		// happens near 4 s.
		Assert.True (Engine.RunUntil (() => pipeRenderers.Count (p => p.gameObject.activeSelf) == 1, 200));
		Assert.InRange (Time.time, 3.95f, 4.1f);
	}

	[Fact]
	public void J_AmbientFX_CameraShiftAndPixelSnap ()
	{
		// With the camera at x 10 and the sign at x 0, the sign sits 10 units to the camera's
		// left.
		new GameObject ("CamMain").AddComponent<Camera> ().transform.position = new Vector3 (10f, 0f, -10f);
		var sign = new GameObject ("Sign");
		sign.AddComponent<SpriteRenderer> ();
		var shift = sign.AddComponent<PerspectiveShiftSprite> ();
		shift.MaxShift = 2f;
		// The linear curve from (-1, -1) to (1, 1) gives back its input across that range.
		shift.ShiftCurve = AnimationCurve.Linear (-1f, -1f, 1f, 1f);
		var parent = new GameObject ("Bus");
		// The parent's scale of 2 doubles the child's local offset: (1, 0.5) becomes (2, 1), plus
		// the parent's (0.03, 0.01).
		parent.transform.localScale = new Vector3 (2f, 2f, 1f);
		parent.transform.position = new Vector3 (0.03f, 0.01f, 0f);
		var child = Child (parent, "Wheel");
		child.transform.localPosition = new Vector3 (1f, 0.5f, 0f);
		// Both snapping components are in play: one on the child and one on its parent.
		child.AddComponent<ChildSnapToPixelGrid> ();
		parent.AddComponent<ParentSnapToPixelGrid> ();

		Engine.Frame ();
		Material material = sign.GetComponent<SpriteRenderer> ().material;
		// The sign, 10 units to the camera's left, gives a _Shifting of 0.2.
		Assert.Equal (0.2f, material.GetFloat ("_Shifting"), 4);
		// 20 pixels a unit: (2.03, 1.01) snaps to (2.05, 1).
		Assert.Equal (2.05f, child.transform.position.x, 4);
		Assert.Equal (1f, child.transform.position.y, 4);

		// Moving the sign to x 20 puts it 10 units to the camera's right. The same distance gives
		// the same size with the opposite sign, -0.2, checked next.
		sign.transform.position = new Vector3 (20f, 0f, 0f);
		parent.transform.position = new Vector3 (0.5f, 0f, 0f);
		Engine.Frame ();
		Assert.Equal (-0.2f, material.GetFloat ("_Shifting"), 4);
		// _OriginPosition carries the sign's world position, with w left at 0.
		Assert.Equal (new Vector4 (20f, 0f, 0f, 0f), material.GetVector ("_OriginPosition"));
		// With the parent at x 0.5 the child is at 0.5 + 2 × 1 = 2.5. That already lies on the
		// 0.05 grid, so it is not moved.
		Assert.Equal (2.5f, child.transform.position.x, 4);
	}

	[Fact]
	public void J_AmbientFX_RandomTimerDigits ()
	{
		var timer = new GameObject ("Clock").AddComponent<RandomTimer> ();
		// The digits may change at most once every 0.4 s.
		timer.DelayBetweenUpdates = 0.4f;
		Engine.Frame ();

		// UpdateTime returns the time now shown. Each of its three parts is a two-digit string.
		TimerData first = timer.UpdateTime ();
		var shown = new HashSet<string> ();
		foreach (string digits in new[] { first.Hours, first.Minutes, first.Seconds })
		{
			Assert.Matches ("^[0-9][0-9]$", digits);
		}
		// Within 0.75 × the delay the digits stay.
		Engine.Frames (17);
		// 17 frames are about 0.283 s, under 0.75 × 0.4 = 0.3 s, so the same six digits come back.
		Assert.Equal (first.Hours + first.Minutes + first.Seconds, Digits (timer.UpdateTime ()));
		// Each sample waits 31 frames, about 0.52 s, which is past the 0.4 s delay. Twenty samples
		// must then give more than 15 distinct readings.
		for (int i = 0; i < 20; i++)
		{
			Engine.Frames (31);
			shown.Add (Digits (timer.UpdateTime ()));
		}
		Assert.True (shown.Count > 15);
		// Each six-character reading is cut back into hours, minutes and seconds, and none of the
		// three may be 99.
		Assert.All (shown, d => Assert.DoesNotContain ("99", new[] { d.Substring (0, 2), d.Substring (2, 2), d.Substring (4, 2) }));
	}

	static string Digits (TimerData time)
	{
		// Joins the parts in the same order as the inline check, so the two strings compare part
		// for part.
		return time.Hours + time.Minutes + time.Seconds;
	}

	static PolaroidGroup MakePolaroidGroup (GameObject gallery, string name)
	{
		var group = Child (gallery, name).AddComponent<PolaroidGroup> ();
		group.ImagesParent = Child (group.gameObject, "Images");
		for (int i = 0; i < 4; i++)
		{
			// Each group has four photos, authored at x 0, 30, 60 and 90 with y 50. These are the
			// places a selected group spreads back to.
			var photo = Child (group.ImagesParent, "Photo" + i);
			photo.AddComponent<Image> ();
			photo.transform.localPosition = new Vector3 (30f * i, 50f, 0f);
		}
		// The animation takes 0.5 s, and each photo starts 0.1 s after the one before it.
		group.AnimationTime = 0.5f;
		group.IndividualDelay = 0.1f;
		group.SelectedSize = 1f;
		group.SelectedColor = Color.white;
		// Deselected photos are half size and grey; selected ones are full size and white.
		group.DeselectedSize = 0.5f;
		group.DeselectedColor = new Color (0.5f, 0.5f, 0.5f, 1f);
		// Gathered photos are laid 10 apart along x.
		group.GatheredSpacing = new Vector3 (10f, 0f, 0f);
		return group;
	}

	[Fact]
	public void J_RecapGallery ()
	{
		KickStarter.CreateGameEngine ();
		var galleryObject = new GameObject ("Gallery");
		// The layout spacing of 100 is how far the gallery slides from one group to the next.
		galleryObject.AddComponent<HorizontalLayoutGroup> ().spacing = 100f;
		var groups = new[] { MakePolaroidGroup (galleryObject, "Day1"), MakePolaroidGroup (galleryObject, "Day2") };
		var gallery = galleryObject.AddComponent<RecapGallery> ();
		gallery.SlideTime = 1f;
		// A local helper that fetches a photo's transform by group index and photo index.
		Transform Photo (int group, int i) => groups[group].ImagesParent.transform.GetChild (i);

		// After two frames both groups are deselected: gathered at x -20, -10, 0 and 10 with y 0,
		// at half size, and grey.
		Engine.Frames (2);
		Assert.Equal (new[] { -20f, -10f, 0f, 10f }, Enumerable.Range (0, 4).Select (i => Photo (0, i).localPosition.x));
		Assert.Equal (0f, Photo (1, 3).localPosition.y);
		Assert.Equal (new Vector3 (0.5f, 0.5f, 0.5f), Photo (0, 2).localScale);
		Assert.Equal (new Color (0.5f, 0.5f, 0.5f, 1f), Photo (1, 0).GetComponent<Image> ().color);

		// Group numbers start at 1, so ScrollTo(2) selects the second group.
		gallery.ScrollTo (2);
		Assert.Equal (2, gallery.CurrentPolaroidNumber);
		Engine.Frames (20);
		// A quarter second in, the new group's first photo has started spreading; its last waits its turn.
		Assert.NotEqual (0.5f, Photo (1, 0).localScale.x);
		Assert.Equal (0.5f, Photo (1, 3).localScale.x);
		// After 70 frames in all (about 1.17 s), the one-second slide has finished.
		Engine.Frames (50);
		// The gallery has moved left by one layout spacing, to -100.
		Assert.Equal (-100f, galleryObject.transform.localPosition.x, 3);
		// The selected group's photos are back at their authored places, at full size and white,
		// while the first group is gathered again.
		Assert.Equal (new Vector3 (90f, 50f, 0f), Photo (1, 3).localPosition);
		Assert.Equal (Vector3.one, Photo (1, 3).localScale);
		Assert.Equal (Color.white, Photo (1, 0).GetComponent<Image> ().color);
		Assert.Equal (new Vector3 (-20f, 0f, 0f), Photo (0, 0).localPosition);

		// Past the last group the number clamps; the same group does nothing.
		gallery.ScrollTo (9);
		Assert.Equal (2, gallery.CurrentPolaroidNumber);
		// ScrollTo(0) is clamped up to 1, the first group.
		gallery.ScrollTo (0);
		Assert.Equal (1, gallery.CurrentPolaroidNumber);
	}

	[Fact]
	public void J_RecapGallery_StickClicksTheNeighbourButton ()
	{
		KickStarter.CreateGameEngine ();
		// The Recap menu holds one button per polaroid, named by number, and must be on for its
		// buttons to be clicked.
		MakeMenu ("Recap", MakeElement<MenuButton> ("PolaroidButton1"), MakeElement<MenuButton> ("PolaroidButton2")).TurnOn (false);
		var clicked = new List<string> ();
		// Every menu element click is recorded as "menu title/element title".
		KickStarter.eventManager.OnMenuElementClick += (menu, element, slot, button) => clicked.Add (menu.title + "/" + element.title);
		new GameObject ("Input").AddComponent<RewiredInputListener> ();
		var galleryObject = new GameObject ("Gallery");
		galleryObject.AddComponent<HorizontalLayoutGroup> ().spacing = 100f;
		MakePolaroidGroup (galleryObject, "Day1");
		MakePolaroidGroup (galleryObject, "Day2");
		// The scrolling component is pointed at the gallery, whose current polaroid decides which
		// neighbour a push clicks.
		var scrolling = new GameObject ("Scrolling").AddComponent<RecapControllerScrolling> ();
		scrolling.gallery = galleryObject.AddComponent<RecapGallery> ();
		// The input method is set to keyboard or controller, which is the mode the stick pushes
		// here run under.
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		Engine.Frame ();

		// One click per push: holding does not repeat; the stick must come back first.
		Engine.SetActionAxis ("Horizontal", 0.9f);
		// Three frames held at 0.9 give one click, on polaroid 1's right neighbour,
		// PolaroidButton2.
		Engine.Frames (3);
		Assert.Equal (new[] { "Recap/PolaroidButton2" }, clicked);
		// Dropping to 0.3 counts as letting go, so the later push to 0.8 gives the second click.
		Engine.SetActionAxis ("Horizontal", 0.3f);
		Engine.Frame ();
		Engine.SetActionAxis ("Horizontal", 0.8f);
		Engine.Frame ();
		Assert.Equal (2, clicked.Count);
		// Left of the first photo there is no button.
		Engine.SetActionAxis ("Horizontal", 0f);
		Engine.Frame ();
		// A push left from centre finds no button left of polaroid 1, so the count stays at 2.
		Engine.SetActionAxis ("Horizontal", -1f);
		Engine.Frame ();
		Assert.Equal (2, clicked.Count);

		// In the pause menu the stick is left alone.
		Engine.SetActionAxis ("Horizontal", 0f);
		Engine.Frame ();
		// The stick is centred first, so the push to 1 would count as a fresh push. Only the
		// paused state keeps it from clicking.
		KickStarter.stateHandler.gameState = GameState.Paused;
		Engine.SetActionAxis ("Horizontal", 1f);
		Engine.Frame ();
		Assert.Equal (2, clicked.Count);
	}

	// One poem blank: a toggle with its label, a radial menu of the given keys (each text "<key> line", line ID idBase + i).
	static PoemOptions MakePoemBlank (string name, string separator, int idBase, params string[] keys)
	{
		// The radial button prefab has a Text child, which shows the option's line.
		var prefab = new GameObject ("RadialButton", typeof (RectTransform));
		Child (prefab, "Text").AddComponent<Text> ();
		var buttonPrefab = prefab.AddComponent<RadialButton> ();
		// The blank is inactive while it is set up and is switched on at the end. PoemOptions then
		// wakes with its options, default and separator already set.
		var go = new GameObject (name, typeof (RectTransform));
		go.SetActive (false);
		// The Toggle opens and closes the radial menu. The Label text shows the chosen line
		// followed by the separator.
		go.AddComponent<Toggle> ();
		Child (go, "Label").AddComponent<Text> ();
		var blank = go.AddComponent<PoemOptions> ();
		var radial = Child (go, "Radial").AddComponent<RadialMenu> ();
		radial.buttonPrefab = buttonPrefab;
		radial.poemOptions = blank;
		// A diameter of 10 places the first button 10 units above the centre, as the poem fact
		// checks.
		radial.radialDiameter = 10;
		radial.ButtonFadeDuration = 0.2f;
		radial.ButtonYPlacement = AnimationCurve.Linear (0f, 0f, 1f, 1f);
		blank.Options = go.AddComponent<TranslationTexts> ();
		// The keys become the saved option names. The line IDs are what the speech clips are keyed
		// on later.
		blank.Options.Translated.AddRange (keys.Select ((k, i) => new TranslatedText { OptionalKey = k, Text = k + " line", LineID = idBase + i }));
		blank.DefaultOption = go.AddComponent<SingleTranslationText> ();
		// The blank reads "..." until an option is chosen.
		blank.DefaultOption.Translated.Text = "...";
		blank.EndSeparator = separator;
		go.SetActive (true);
		return blank;
	}

	[Fact]
	public void J_Poem ()
	{
		KickStarter.CreateGameEngine ();
		// Global variable 9, NoSpeechTimeout, is present as a Boolean.
		KickStarter.variablesManager.vars.Add (new GVar (9) { label = "NoSpeechTimeout", type = VariableType.Boolean });
		var locals = new GameObject ("LocalVariables").AddComponent<LocalVariables> ();
		foreach (string label in new[] { "Poem1A", "Poem2A", "Poem2B", "Poem3A", "AllPoemOptionsSet", "IsPerformingPoem" })
		{
			// Labels starting with "Is" become Booleans and the rest Integers, so IsPerformingPoem
			// is the only Boolean and AllPoemOptionsSet is an Integer.
			locals.localVars.Add (new GVar (locals.localVars.Count) { label = label, type = label.StartsWith ("Is") ? VariableType.Boolean : VariableType.Integer });
		}
		var eric = new GameObject ("Eric").AddComponent<Player> ();
		var lines = new GameObject ("Poem").AddComponent<PoemLines> ();
		// Of the five blanks, only the second ends with a newline, which ends the first spoken
		// line. The last blank ends with a full stop.
		lines.PoemOptions.Add (MakePoemBlank ("Blank0", " ", 10, "Human", "Struggle"));
		lines.PoemOptions.Add (MakePoemBlank ("Blank1", "\n", 20, "Nonconform"));
		lines.PoemOptions.Add (MakePoemBlank ("Blank2", " ", 30, "Struggle"));
		lines.PoemOptions.Add (MakePoemBlank ("Blank3", " ", 40, "None"));
		lines.PoemOptions.Add (MakePoemBlank ("Blank4", ".", 50, "Human"));
		PoemOptions first = lines.PoemOptions[0];
		Text label0 = first.GetComponentInChildren<Text> ();
		// Before any choice the option reads "Not set", and the label is "..." followed by the
		// blank's space separator.
		Assert.Equal ("Not set", first.SelectedOption);
		Assert.Equal ("... ", label0.text);
		// The radial menu stays hidden until the blank is toggled.
		Assert.False (first.GetComponentInChildren<RadialMenu> (true).gameObject.activeSelf);

		// Opening one radial menu makes the other blanks' toggles inert; its buttons fly out and fade in.
		first.ToggleRadialMenu ();
		// 15 frames (0.25 s) are past the 0.2 s button fade, so the text is fully opaque.
		Engine.Frames (15);
		RadialButton[] buttons = first.GetComponentsInChildren<RadialButton> ();
		// There are two buttons, one per key of the first blank, in key order.
		Assert.Equal (2, buttons.Length);
		Assert.Equal (new Vector3 (0f, 10f, 0f), buttons[0].transform.localPosition);
		Assert.Equal (1f, buttons[1].GetComponentInChildren<Text> ().color.a);
		Assert.Equal ("Struggle line", buttons[1].GetComponentInChildren<Text> ().text);
		// Only the blank whose menu is open keeps an interactable toggle.
		Assert.True (first.GetComponent<Toggle> ().interactable);
		Assert.False (lines.PoemOptions[1].GetComponent<Toggle> ().interactable);
		// Choosing the second button sets the key "Struggle" and puts its line, plus the
		// separator, on the label.
		buttons[1].Clicked ();
		Assert.Equal ("Struggle", first.SelectedOption);
		Assert.Equal ("Struggle line ", label0.text);
		// The blank is saved with "Struggle", then changed to "Human". Loading brings "Struggle"
		// back.
		string saved = first.SaveData ();
		buttons[0].Clicked ();
		first.LoadData (saved, true);
		Assert.Equal ("Struggle", first.SelectedOption);
		// "Human" is chosen again before the variable checks.
		buttons[0].Clicked ();

		// With only the first blank chosen, Poem1A is 0, Poem2A is 4, and AllPoemOptionsSet stays
		// 0.
		lines.UpdatePoemVariables ();
		Assert.Equal (0, LocalVariables.GetVariable ("Poem1A").IntegerValue);
		Assert.Equal (4, LocalVariables.GetVariable ("Poem2A").IntegerValue);
		Assert.Equal (0, LocalVariables.GetVariable ("AllPoemOptionsSet").IntegerValue);
		foreach (PoemOptions blank in lines.PoemOptions.Skip (1))
		{
			// Every other blank takes option 0, its first key.
			blank.SelectionChanged (0);
		}
		// The line's end shows inline on its blank.
		Assert.Equal ("Nonconform line", lines.PoemOptions[1].GetComponentInChildren<Text> ().text);
		// Now all five blanks are set, so AllPoemOptionsSet becomes 1 and the other integers take
		// the listed values.
		lines.UpdatePoemVariables ();
		Assert.Equal (new[] { 0, 2, 3, 0, 1 }, new[] { "Poem1A", "Poem2A", "Poem2B", "Poem3A", "AllPoemOptionsSet" }.Select (l => LocalVariables.GetVariable (l).IntegerValue));

		// Eric reads two lines (the second blank ends the first), each as long as its half-second clips and pauses.
		var reader = new GameObject ("PoemRead");
		// The reader prefab is a Sound plus a PoemRead with three 0.1 s pauses between parts.
		reader.AddComponent<Sound> ();
		reader.AddComponent<PoemRead> ().DelaysBetweenParts.AddRange (new[] { 0.1f, 0.1f, 0.1f });
		lines.PoemReadPrefab = reader;
		// Each blank's first option has ID base + 0, so these five IDs are exactly the chosen
		// lines. Each clip is 22050 samples at 44100 Hz, which is 0.5 s.
		foreach (int id in new[] { 10, 20, 30, 40, 50 })
		{
			KickStarter.runtimeLanguages.SetSpeechAudioClip (id, "Eric", AudioClip.Create ("Poem" + id, 22050, 1, 44100, false));
		}
		float start = Time.time;
		lines.Perform ();
		// One frame after Perform the game is in a cutscene, the flag is set, and the player is
		// speaking.
		Engine.Frame ();
		Assert.Equal (GameState.Cutscene, KickStarter.stateHandler.gameState);
		Assert.True (LocalVariables.GetVariable ("IsPerformingPoem").BooleanValue);
		Assert.Same (eric, KickStarter.dialog.speechList[^1].speaker);
		// The first line joins the first two choices with a space; the newline separator is where
		// it stops.
		Assert.Equal ("Human line Nonconform line", KickStarter.dialog.speechList[^1].text);
		// 80 frames (about 1.33 s) later the second line is spoken, closed by the last blank's
		// full stop.
		Engine.Frames (80);
		Assert.Equal ("Struggle line None line Human line.", KickStarter.dialog.speechList[^1].text);
		// The whole reading, five half-second clips plus the pauses, must end between 3 and 3.2 s
		// after Perform.
		Assert.True (Engine.RunUntil (() => KickStarter.stateHandler.gameState == GameState.Normal, 120));
		Assert.InRange (Time.time - start, 3f, 3.2f);
		Assert.False (LocalVariables.GetVariable ("IsPerformingPoem").BooleanValue);
		Assert.DoesNotContain (KickStarter.dialog.speechList, s => s.speaker == eric);
		// After one more frame the only PoemRead left is the prefab itself, so the copy made for
		// the reading is gone.
		Engine.Frame ();
		Assert.Same (reader, Assert.Single (Object.FindObjectsOfType<PoemRead> ()).gameObject);

		// A performance cancelled halfway gives the game back at once.
		lines.Perform ();
		// Half a second into a new reading, cancelling restores the Normal state without waiting
		// for a frame.
		Engine.Frames (30);
		lines.CancelPerformance ();
		Assert.Equal (GameState.Normal, KickStarter.stateHandler.gameState);
		Assert.False (LocalVariables.GetVariable ("IsPerformingPoem").BooleanValue);
		Assert.DoesNotContain (KickStarter.dialog.speechList, s => s.speaker == eric);
	}

	[Fact]
	public void J_Poem_RadialOptionsCloseWhenLeft ()
	{
		KickStarter.CreateGameEngine ();
		// An EventSystem tracks selection. The toggle starts selected and on.
		var events = new GameObject ("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem> ();
		var option = new GameObject ("Option", typeof (RectTransform)).AddComponent<RadialToggle> ();
		events.SetSelectedGameObject (option.gameObject);
		option.isOn = true;

		// Left while a key is held: it stays open until the keys are let go.
		Engine.SetKey (KeyCode.RightArrow, true);
		// Deselecting while RightArrow is held leaves the toggle on for three frames.
		events.SetSelectedGameObject (null);
		Engine.Frames (3);
		Assert.True (option.isOn);
		// Once the key is released, the toggle closes within three frames.
		Engine.SetKey (KeyCode.RightArrow, false);
		Engine.Frames (3);
		Assert.False (option.isOn);
	}

	[Fact]
	public void J_PhoneRing ()
	{
		KickStarter.CreateGameEngine ();
		KickStarter.speechManager.languages.Add ("Czech");
		KickStarter.runtimeLanguages.SetTranslation (7, "Ring!", "Zvoni!");
		// The scene-change asset holds only a HoldFor action, so it is still running while the
		// fade is checked.
		var sceneChange = ScriptableObject.CreateInstance<ActionListAsset> ();
		sceneChange.actions.Add (ScriptableObject.CreateInstance<HoldFor> ());
		var phone = new GameObject ("Phone", typeof (RectTransform));
		var text = phone.AddComponent<Text> ();
		// The ring clip is 13230 samples at 44100 Hz, which is 0.3 s.
		phone.AddComponent<AudioSource> ().clip = AudioClip.Create ("Ring", 13230, 1, 44100, false);
		var sound = phone.AddComponent<Sound> ();
		var ring = phone.AddComponent<PhoneRing> ();
		ring.RingText = "Ring!";
		ring.translationID = 7;
		// fClock 0.5 is the blink period checked below: the caption comes on at 0.5 s and goes off
		// at 1 s.
		ring.fClock = 0.5f;
		ring.sceneChange = sceneChange;

		Engine.Frame ();
		// On the first frame the caption is hidden but already holds the original text, and no
		// sound plays.
		Assert.False (text.enabled);
		Assert.Equal ("Ring!", text.text);
		Assert.False (sound.IsPlaying ());
		// The caption and the ring start together, between 0.5 and 0.55 s.
		Assert.True (Engine.RunUntil (() => text.enabled, 40));
		Assert.InRange (Time.time, 0.5f, 0.55f);
		Assert.True (sound.IsPlaying ());
		// The caption blinks off after another half second, in the language now chosen; the 0.3 s ring has ended.
		Options.SetLanguage (1);
		Assert.True (Engine.RunUntil (() => !text.enabled, 40));
		Assert.InRange (Time.time, 1f, 1.1f);
		Assert.Equal ("Zvoni!", text.text);
		Assert.False (sound.IsPlaying ());

		// While the scene change runs, the ring fades by one a second.
		AdvGame.RunActionListAsset (sceneChange);
		// 30 frames are 0.5 s, so at one a second the relative volume falls from 1 to 0.5.
		Engine.Frames (30);
		Assert.Equal (0.5f, sound.relativeVolume, 2);
	}

	[Fact]
	public void J_AchievementStore ()
	{
		KickStarter.CreateGameEngine ();
		// This save handler reads and writes the profile file under persistentDataPath, at the
		// path built next.
		SaveSystem.SaveFileHandler = new DrariRel.SaveFileHandler_FurySdk ();
		string profile = System.IO.Path.Combine (Application.persistentDataPath, "FurySDK", "0", "profile.dat");
		System.IO.Directory.CreateDirectory (System.IO.Path.GetDirectoryName (profile));
		// The profile holds three numbers separated by "|". The first, 5, has bits 0 and 2 set,
		// and the checks below read these as days 1 and 3 achieved.
		System.IO.File.WriteAllText (profile, "5|0|0");
		var popup = ScriptableObject.CreateInstance<ActionListAsset> ();
		// The popup asset takes one string parameter, filled with an achievement's name when it
		// runs. The Count action records how many times it ran.
		popup.parameters.Add (new ActionParameter (0) { parameterType = ParameterType.String });
		var shown = ScriptableObject.CreateInstance<Count> ();
		popup.actions.Add (shown);
		var store = new GameObject ("Persistent");
		// The store stays inactive until its popup and linked achievement are set, then wakes with
		// them.
		store.SetActive (false);
		var handler = store.AddComponent<PersistentDataHandler> ();
		handler.ALOnAchievementUnlocked = popup;
		// Finishing days 1 and 2 also finishes the game.
		handler.linkedAchievements = new[] { new PersistentDataHandler.LinkedAchievements { Prerequisites = new[] { eAchievement.FinishDay1, eAchievement.FinishDay2 }, Unlock = eAchievement.FinishGame, HowManyRequired = 2 } };
		store.SetActive (true);

		// The profile loads once the platform is up, and the platform learns of the stored achievements.
		Engine.Frame ();
		// AchievementData holds the first stored number, 5, as an unsigned value.
		Assert.Equal (5u, PersistentDataHandler.AchievementData);
		Assert.True (PersistentDataHandler.IsAchievementAchieved ("3FinishDay3"));
		Assert.False (PersistentDataHandler.IsAchievementAchieved ("2FinishDay2"));
		// The platform is told about the stored achievements: day 1 shows progress 1 and day 2
		// shows 0.
		Assert.Equal (1, Engine.AchievementProgress ("1FinishDay1"));
		Assert.Equal (0, Engine.AchievementProgress ("2FinishDay2"));

		// The false argument marks an unlock, not a reset.
		PersistentDataHandler.OnAchievementChange ("2FinishDay2", false);
		Assert.Equal (1, Engine.AchievementProgress ("2FinishDay2"));
		// Day 2 completes both prerequisites, so FinishGame unlocks as well. The first number
		// becomes 5 + 2 + 64 = 71, with bits 0, 1, 2 and 6 set.
		Assert.Equal (1, Engine.AchievementProgress ("7FinishGame"));
		Assert.Equal ("71|0|0", System.IO.File.ReadAllText (profile));
		// There are two popups, one per unlock. The parameter is left holding the day-2 name.
		Assert.Equal (2, shown.Runs);
		Assert.Equal ("2FinishDay2", popup.parameters[0].stringValue);

		// The second word holds achievements 32 to 63; a reset locks and clears without a popup.
		PersistentDataHandler.OnAchievementChange ("Blasphemous", false);
		// Subtraction binds before the shift in C#, so this is 1u << (Blasphemous - 32), the bit
		// in the second number.
		Assert.Equal ("71|" + (1u << (int) eAchievement.Blasphemous - 32) + "|0", System.IO.File.ReadAllText (profile));
		// true resets day 1, clearing bit 0 (71 - 1 = 70). The platform then shows progress 0.
		PersistentDataHandler.OnAchievementChange ("1FinishDay1", true);
		Assert.Equal (0, Engine.AchievementProgress ("1FinishDay1"));
		Assert.StartsWith ("70|", System.IO.File.ReadAllText (profile));
		// The third popup came from Blasphemous; the reset added none.
		Assert.Equal (3, shown.Runs);
		// Met again while the game stays finished: still saved.
		PersistentDataHandler.OnAchievementChange ("1FinishDay1", false);
		// Unlocking day 1 again sets bit 0 back, giving 71.
		Assert.StartsWith ("71|", System.IO.File.ReadAllText (profile));
		var log = CaptureLog ();
		// An unknown name only logs a warning and changes nothing else checked here.
		PersistentDataHandler.OnAchievementChange ("Nope", false);
		Assert.Equal (new[] { "Warning: ERROR: Could not find achievement \"Nope\" in enum list?" }, log);
	}

	// Presses and releases a Rewired action, a frame each.
	static void Press (string action)
	{
		// The action is held for one frame and released for the next, so each press is seen as one
		// down and one up.
		Engine.SetAction (action, true);
		Engine.Frame ();
		Engine.SetAction (action, false);
		Engine.Frame ();
	}

	[Fact]
	public void J_PerfLimiter ()
	{
		KickStarter.CreateGameEngine ();
		// The input listener is what feeds the Rewired debug actions to the limiter.
		new GameObject ("Input").AddComponent<RewiredInputListener> ();
		var panel = new GameObject ("LimiterPanel");
		var limiter = new GameObject ("Limiter").AddComponent<PerformanceLimiter> ();
		limiter.FPSCounter = new GameObject ("FPSCounter").AddComponent<FPSCounter> ();
		limiter.TargetParent = panel;
		limiter.State = new GameObject ("State").AddComponent<Text> ();
		limiter.FPS = new GameObject ("FPS").AddComponent<Text> ();
		limiter.OnColor = Color.white;
		// The off colour is default(Color), transparent black, which is checked right after the
		// first frame.
		limiter.OffColor = default (Color);
		Engine.Frame ();
		// The limiter starts off: panel hidden, with the off text and colour.
		Assert.False (panel.activeSelf);
		Assert.Equal ("Limiter is OFF (F8)", limiter.State.text);
		Assert.Equal (default (Color), limiter.State.color);

		// The target only moves while the limiter is on.
		Press ("DebugFPSIncrease");
		// While the limiter is off, the increase is ignored and the FPS text stays empty.
		Assert.Equal ("", limiter.FPS.text);
		// Turning the limiter on shows the panel and a target of 30.
		Press ("DebugEnableLimiter");
		Assert.Equal ("Limiter is ON (F8)", limiter.State.text);
		Assert.Equal (Color.white, limiter.State.color);
		Assert.True (panel.activeSelf);
		Assert.Equal ("30", limiter.FPS.text);
		// The target moves in steps of 3: 30 to 33, then two decreases to 27.
		Press ("DebugFPSIncrease");
		Assert.Equal ("33", limiter.FPS.text);
		Press ("DebugFPSDecrease");
		Press ("DebugFPSDecrease");
		Assert.Equal ("27", limiter.FPS.text);
		// Ten idle frames pass before the limiter is turned off again, which hides the panel.
		Engine.Frames (10);
		Press ("DebugEnableLimiter");
		Assert.Equal ("Limiter is OFF (F8)", limiter.State.text);
		Assert.False (panel.activeSelf);
	}

	[Fact]
	public void J_PausedBackground ()
	{
		KickStarter.CreateGameEngine ();
		Menu pause = MakeMenu ("Pause");
		// Only the Pause menu pauses the game. InGame does not, and the background ignores it.
		pause.pauseWhenEnabled = true;
		Menu inGame = MakeMenu ("InGame");
		// SceneSettings is kept so that isMenuScene can be switched on later.
		var settings = new GameObject ("SceneSettings").AddComponent<SceneSettings> ();
		var image = new GameObject ("Dim").AddComponent<Image> ();
		// The image's authored alpha, 0.6, is the level the fade rises to.
		image.color = new Color (0f, 0f, 0f, 0.6f);
		var background = new GameObject ("PausedBackground").AddComponent<PausedBackground> ();
		background.FadeImage = image;
		background.FadeTime = 0.5f;
		// On the first frame the image is made fully clear and stops taking raycasts.
		Engine.Frame ();
		Assert.Equal (0f, image.color.a);
		Assert.False (image.raycastTarget);

		// A menu that does not pause leaves the image clear.
		inGame.TurnOn (false);
		Engine.Frames (5);
		Assert.Equal (0f, image.color.a);
		// Five frames (about 0.083 s) into the 0.5 s fade, alpha is only partway.
		pause.TurnOn (false);
		Engine.Frames (5);
		Assert.InRange (image.color.a, 0.1f, 0.5f);
		// 35 frames in all (about 0.58 s) are past 0.5 s: the alpha is at its full 0.6 and the
		// image now blocks raycasts.
		Engine.Frames (30);
		Assert.Equal (0.6f, image.color.a, 4);
		Assert.True (image.raycastTarget);

		// A Pause menu on its way back counts as closed.
		background.SetPauseReturning ();
		// 35 frames give the fade back out its full 0.5 s.
		Engine.Frames (35);
		Assert.Equal (0f, image.color.a);
		Assert.False (image.raycastTarget);
		// In a menu scene the image stays clear even with Pause on and not returning.
		pause.isReturning = false;
		settings.isMenuScene = true;
		Engine.Frames (35);
		Assert.Equal (0f, image.color.a);
	}

	[Fact]
	public void J_Pager ()
	{
		KickStarter.CreateGameEngine ();
		var go = new GameObject ("Pager");
		// The pager is inactive while its numbers are set. When it is enabled it shows the last
		// number, "222".
		go.SetActive (false);
		var pager = go.AddComponent<Pager> ();
		pager.Display = new GameObject ("Screen").AddComponent<Text> ();
		pager.Numbers = new List<string> { "111", "222" };
		go.SetActive (true);
		Assert.Equal ("222", pager.Display.text);

		// Previous at the first number stays there.
		pager.Previous ();
		Assert.Equal ("111", pager.Display.text);
		pager.Previous ();
		Assert.Equal ("111", pager.Display.text);
		// The pager is saved while showing index 0.
		string saved = pager.SaveData ();
		pager.Next ();
		Assert.Equal ("222", pager.Display.text);
		// A number that is already listed is not added again.
		pager.AddNumber ("222");
		Assert.Equal (2, pager.Numbers.Count);
		pager.Previous ();
		// A new number is appended at the end and shown at once, whichever number was shown
		// before.
		pager.AddNumber ("333");
		Assert.Equal ("333", pager.Display.text);
		Assert.Equal (new[] { "111", "222", "333" }, pager.Numbers);

		// Loading restores the saved list and position, which drops "333" and shows "111".
		pager.LoadData (saved, true);
		Assert.Equal (new[] { "111", "222" }, pager.Numbers);
		Assert.Equal ("111", pager.Display.text);

		// A pager with no numbers yet shows none.
		go.SetActive (false);
		// With the list emptied while inactive, enabling the pager shows an empty string.
		pager.Numbers.Clear ();
		go.SetActive (true);
		Assert.Equal ("", pager.Display.text);
	}

	[Fact]
	public void J_PasswordGame ()
	{
		KickStarter.CreateGameEngine ();
		// German becomes language 1.
		KickStarter.speechManager.languages.Add ("German");
		var decrypt = new GameObject ("Decrypt").AddComponent<Variables> ();
		decrypt.vars.Add (new GVar (0) { label = "InputPassword", type = VariableType.String });
		decrypt.vars.Add (new GVar (1) { label = "InputError", type = VariableType.String });
		KickStarter.runtimeLanguages.SetTranslation (40, "Ab3", "Wxyz");
		var stationary = new GameObject ("Stationary").AddComponent<Variables> ();
		stationary.vars.Add (new GVar (0) { label = "DecryptionPassword", type = VariableType.String, textVal = "Ab3", textValLineID = 40 });
		var entry = new GameObject ("Entry");
		entry.AddComponent<Text> ();
		var go = new GameObject ("Computer");
		// The computer object is inactive while the validator and its remember component are
		// wired.
		go.SetActive (false);
		var validator = go.AddComponent<PasswordValidator> ();
		var remember = go.AddComponent<RememberPasswordEntries> ();
		validator.DecryptVariables = decrypt;
		validator.StationaryVariables = stationary;
		validator.historyEntryPrefab = entry;
		validator.historyEntriesParent = new GameObject ("History").transform;
		validator.passwordInputField = new GameObject ("Field").AddComponent<InputField> ();
		validator.correctResult = new GameObject ("Correct").AddComponent<Text> ();
		validator.wrongPlaceResult = new GameObject ("WrongPlace").AddComponent<Text> ();
		validator.wrongResult = new GameObject ("Wrong").AddComponent<Text> ();
		validator.CorrectColor = new Color (0f, 1f, 0f, 1f);
		validator.WrongPlaceColor = new Color (1f, 1f, 0f, 1f);
		validator.WrongColor = new Color (1f, 0f, 0f, 1f);
		// Only two history entries are kept.
		validator.MaxHistoryEntries = 2;
		go.SetActive (true);
		Engine.Frame ();
		// The input limit of 3 is the length of "Ab3".
		Assert.Equal (3, validator.passwordInputField.characterLimit);
		GVar input = decrypt.GetVariable ("InputPassword");
		// Check writes a guess into the input variable, validates it, and returns the resulting
		// InputError text.
		string Check (string guess) { input.textVal = guess; validator.ValidateInput (); return decrypt.GetVariable ("InputError").textVal; }
		Assert.Equal ("EMPTY", Check (""));
		Assert.Equal ("TOO_SHORT", Check ("a"));
		// A guess of the right length passes validation even with the wrong letter case.
		Assert.Equal ("", Check ("aB3"));
		string History () => string.Join (" / ", validator.historyEntriesParent.gameObject.GetChildren ().Select (c => c.GetComponent<Text> ().text));

		// Trying "aB3" against "Ab3" gives 1 correct, 2 in the wrong place and 0 wrong. Each count
		// is wrapped in its colour as an RGBA hex tag.
		validator.TryPassword ();
		Assert.Equal ("<color=#00FF00FF>1</color>", validator.correctResult.text);
		Assert.Equal ("<color=#FFFF00FF>2</color>", validator.wrongPlaceResult.text);
		Assert.Equal ("<color=#FF0000FF>0</color>", validator.wrongResult.text);
		// Each history entry reads "guess - correct:wrong place:wrong".
		Assert.Equal ("aB3 - <color=#00FF00FF>1</color>:<color=#FFFF00FF>2</color>:<color=#FF0000FF>0</color>", History ());
		input.textVal = "x";
		// "x" is too short and "zzzz" gives 3 wrong. The history restored later holds zzzz and aB3
		// only, so "x" never made an entry.
		validator.TryPassword ();
		input.textVal = "zzzz";
		validator.TryPassword ();
		Assert.Equal ("<color=#FF0000FF>3</color>", validator.wrongResult.text);
		// The save is taken while the history holds zzzz and aB3.
		string saved = remember.SaveData ();
		input.textVal = "Ab3";
		// The correct password gives 3 correct and is listed first. With MaxHistoryEntries at 2,
		// only two entries remain after a frame.
		validator.TryPassword ();
		Engine.Frame ();
		Assert.StartsWith ("Ab3 - <color=#00FF00FF>3</color>", History ());
		Assert.Equal (2, validator.historyEntriesParent.childCount);

		// A language change clears the history and takes that language's length; only a save of the same language loads.
		Options.SetLanguage (1);
		Engine.Frame ();
		Assert.Equal (0, validator.historyEntriesParent.childCount);
		// The new limit of 4 is the length of "Wxyz".
		Assert.Equal (4, validator.passwordInputField.characterLimit);
		// A save made in the original language is not loaded while German is active.
		remember.LoadData (saved, true);
		Assert.Equal (0, validator.historyEntriesParent.childCount);
		Options.SetLanguage (0);
		remember.LoadData (saved, true);
		// Back in the original language the save loads: both entries, newest first.
		Assert.Equal ("zzzz - <color=#00FF00FF>0</color>:<color=#FFFF00FF>0</color>:<color=#FF0000FF>3</color> / aB3 - <color=#00FF00FF>1</color>:<color=#FFFF00FF>2</color>:<color=#FF0000FF>0</color>", History ());
	}

	// An inactive particle object that does not play on awake, with its renderer.
	static ParticleSystem MakeParticles (string name)
	{
		var go = new GameObject (name);
		go.SetActive (false);
		var particles = go.AddComponent<ParticleSystem> ();
		// MainModule is a struct view onto the system, and setting playOnAwake through it still
		// applies to the system, as Unity's particle modules do.
		ParticleSystem.MainModule main = particles.main;
		main.playOnAwake = false;
		go.AddComponent<ParticleSystemRenderer> ();
		return particles;
	}

	[Fact]
	public void J_ParticleFX ()
	{
		ParticleSystem sparks = MakeParticles ("Sparks");
		var renderer = sparks.GetComponent<ParticleSystemRenderer> ();
		// The shared material is white with alpha 1, so the check can show the fade leaves it
		// untouched.
		var shared = new Material ((Shader) null) { color = Color.white };
		renderer.sharedMaterial = shared;
		var fade = sparks.gameObject.AddComponent<ParticleSystemFade> ();
		// The mask interaction is stored here and only applied to the renderer when the mask is
		// enabled.
		var mask = sparks.gameObject.AddComponent<ParticlesMask> ();
		mask.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
		ParticleSystem dust = MakeParticles ("Dust");
		// The dust's own simulation advances at 10 steps a second, independent of the 60 fps
		// frames.
		dust.gameObject.AddComponent<ParticleSystemFrameRate> ().FrameRate = 10;
		sparks.gameObject.SetActive (true);
		dust.gameObject.SetActive (true);
		// After one frame the fade has swapped in its own hidden material copy.
		Engine.Frame ();
		// The fade works on its own copy of the material, hidden until played.
		Assert.NotSame (shared, renderer.sharedMaterial);
		Assert.Equal (0f, renderer.sharedMaterial.color.a);
		Assert.Equal (1f, shared.color.a);

		// Play starts the system at once, without waiting for a frame.
		fade.Play ();
		Assert.True (sparks.isPlaying);
		// Nine frames (0.15 s) in, alpha is partway. After 19 frames (about 0.32 s) it is fully
		// visible.
		Engine.Frames (9);
		Assert.InRange (renderer.sharedMaterial.color.a, 0.1f, 0.95f);
		Engine.Frames (10);
		Assert.Equal (1f, renderer.sharedMaterial.color.a);
		// Stop halts emission at once, and 19 frames later alpha is back to 0.
		fade.Stop ();
		Assert.False (sparks.isEmitting);
		Engine.Frames (19);
		Assert.Equal (0f, renderer.sharedMaterial.color.a);

		// At 10 fps the particles move in tenth-second steps (played at 0.65 s: 0.7, 0.8, ...) and stay paused between them.
		dust.GetComponent<ParticleSystemFrameRate> ().Play ();
		// The system is paused right after Play, so it only advances in steps.
		Assert.True (dust.isPaused);
		// 21 frames later Time.time is 1.0 s. Steps at 0.7, 0.8, 0.9 and 1.0 give a system time of
		// 0.4.
		Engine.Frames (21);
		Assert.Equal (0.4f, dust.time, 4);
		Assert.True (dust.isPaused);
		// Five more frames (about 1.08 s) bring no step. The next frame reaches 1.1 s, and the
		// time becomes 0.5.
		Engine.Frames (5);
		Assert.Equal (0.4f, dust.time, 4);
		Engine.Frame ();
		Assert.Equal (0.5f, dust.time, 4);

		mask.EnableParticleMask ();
		Assert.Equal (SpriteMaskInteraction.VisibleInsideMask, renderer.maskInteraction);
		// Disabling sets the interaction back to None, whatever was configured.
		mask.DisableParticleMask ();
		Assert.Equal (SpriteMaskInteraction.None, renderer.maskInteraction);
	}

	[Fact]
	public void J_PaletteSwap ()
	{
		var red = new Color (1f, 0f, 0f, 1f);
		var blue = new Color (0f, 0f, 1f, 1f);
		var swaps = ScriptableObject.CreateInstance<PaletteSwapGroupData> ();
		// Palette 0 has two swaps (red to blue, white to black); palette 1 has one (blue to red).
		swaps.Palettes.Add (new PaletteSwapData (new[] { new ColorSwap (red, blue), new ColorSwap (Color.white, new Color (0f, 0f, 0f, 1f)) }));
		swaps.Palettes.Add (new PaletteSwapData (new[] { new ColorSwap (blue, red) }));
		var go = new GameObject ("Passerby");
		// The passerby is inactive until PaletteSwap and its remember component are both in place.
		go.SetActive (false);
		var sprite = go.AddComponent<SpriteRenderer> ();
		var swap = go.AddComponent<PaletteSwap> ();
		swap.Swaps = swaps;
		var remember = go.AddComponent<RememberPaletteSwap> ();
		go.SetActive (true);
		Engine.Frame ();

		// The palette is chosen at random on start, so the checks branch on the choice.
		int chosen = swap.selectedPaletteIndex;
		Assert.InRange (chosen, 0, 1);
		// _Count is the number of swaps: 2 for palette 0 and 1 for palette 1, which is 2 - chosen.
		Assert.Equal (2 - chosen, sprite.material.GetInt ("_Count"));
		// _From[0] holds the first source colour as a Vector4 of (r, g, b, a).
		Assert.Equal (chosen == 0 ? new Vector4 (1f, 0f, 0f, 1f) : new Vector4 (0f, 0f, 1f, 1f), sprite.material.GetVectorArray ("_From")[0]);

		// The other palette, as a save would restore it.
		swap.selectedPaletteIndex = 1 - chosen;
		// The save is taken with the other palette selected, then the selection is put back.
		string saved = remember.SaveData ();
		swap.selectedPaletteIndex = chosen;
		remember.LoadData (saved, true);
		// After loading, the material shows the other palette's swap count, 1 + chosen.
		Assert.Equal (1 + chosen, sprite.material.GetInt ("_Count"));
		Assert.Equal (chosen == 1 ? new[] { new Vector4 (1f, 0f, 0f, 1f), new Vector4 (1f, 1f, 1f, 1f) } : new[] { new Vector4 (0f, 0f, 1f, 1f) }, sprite.material.GetVectorArray ("_From"));
		// The last _To entry is black for palette 0 and red for palette 1.
		Assert.Equal (chosen == 1 ? new Vector4 (0f, 0f, 0f, 1f) : new Vector4 (1f, 0f, 0f, 1f), sprite.material.GetVectorArray ("_To").Last ());

		// Without palettes nothing is set.
		var plain = new GameObject ("Plain");
		plain.SetActive (false);
		plain.AddComponent<SpriteRenderer> ();
		plain.AddComponent<PaletteSwap> ().Swaps = ScriptableObject.CreateInstance<PaletteSwapGroupData> ();
		plain.SetActive (true);
		Engine.Frame ();
		// An empty palette group leaves the index at -1 and sets no _From array.
		Assert.Equal (-1, plain.GetComponent<PaletteSwap> ().selectedPaletteIndex);
		Assert.Null (plain.GetComponent<SpriteRenderer> ().material.GetVectorArray ("_From"));
	}

	[Fact]
	public void J_Newspapers ()
	{
		KickStarter.CreateGameEngine ();
		MenuElement[] buttons = { MakeElement<MenuButton> ("Previous"), MakeElement<MenuButton> ("Next") };
		MakeMenu ("Newspaper", buttons).TurnOn (false);
		new GameObject ("Input").AddComponent<RewiredInputListener> ();
		// The reader is inactive until every component is wired, then all of them wake together.
		var reader = new GameObject ("Reader", typeof (RectTransform));
		reader.SetActive (false);
		reader.AddComponent<Canvas> ();
		var variables = reader.AddComponent<Variables> ();
		// ArticlePage holds the page index and ArticleShown records that a page was opened.
		variables.vars.Add (new GVar (0) { label = "ArticlePage", type = VariableType.Integer });
		variables.vars.Add (new GVar (1) { label = "ArticleShown", type = VariableType.Boolean });
		var pagination = reader.AddComponent<OtherworldNewspapersPagination> ();
		pagination.Variables = variables;
		pagination.Newspapers = Enumerable.Range (0, 3).Select (i =>
		{
			var paper = new GameObject ("Paper" + i, typeof (RectTransform));
			paper.transform.SetParent (reader.transform);
			// Each paper is 100 by 200. The height of 200 is the scroll limit seen below.
			paper.GetComponent<RectTransform> ().sizeDelta = new Vector2 (100f, 200f);
			return paper;
		}).ToList ();
		var scrolling = reader.AddComponent<PaperScrolling> ();
		// With no no-scroll zones, the wheel scrolls anywhere.
		scrolling.NoScrollZones = new RectTransform[0];
		scrolling.Arrows = new GameObject ("Arrows").AddComponent<CanvasGroup> ();
		// The arrows start hidden.
		scrolling.Arrows.gameObject.SetActive (false);
		var selection = reader.AddComponent<PaperSelection> ();
		selection.MenuName = "Newspaper";
		selection.PaperScrolling = scrolling;
		selection.Variables = variables;
		selection.Pagination = pagination;
		reader.SetActive (true);

		// ShowPage opens paper 0 alone, shows the arrows and sets ArticleShown. On the first page
		// Previous is hidden.
		selection.ShowPage ();
		Assert.Equal (new[] { true, false, false }, pagination.Newspapers.Select (p => p.activeSelf));
		Assert.True (scrolling.Arrows.gameObject.activeSelf);
		Assert.True (variables.GetVariable ("ArticleShown").BooleanValue);
		Assert.False (buttons[0].IsVisible);
		Assert.True (buttons[1].IsVisible);
		// 30 frames (0.5 s) into the arrows' fade-in, their alpha is near half.
		Engine.Frames (30);
		Assert.InRange (scrolling.Arrows.alpha, 0.4f, 0.6f);

		// Back from the first paper wraps to the last.
		selection.ChangePage (-1);
		Assert.Equal (2, variables.GetVariable ("ArticlePage").IntegerValue);
		Assert.True (pagination.Newspapers[2].activeSelf);
		Assert.False (pagination.Newspapers[0].activeSelf);
		// On the last page Previous is shown and Next is hidden.
		Assert.True (buttons[0].IsVisible);
		Assert.False (buttons[1].IsVisible);

		// The wheel scrolls 20 a notch within the page; once scrolled, the arrows fade away.
		Input.mouseScrollDelta = new Vector2 (0f, -1f);
		Engine.Frame ();
		var body = pagination.Newspapers[2].GetComponent<RectTransform> ();
		Assert.Equal (20f, body.anchoredPosition.y);
		// Thirteen notches down would be 260, but the page stops at 200, its height.
		for (int i = 0; i < 12; i++)
		{
			Input.mouseScrollDelta = new Vector2 (0f, -1f);
			Engine.Frame ();
		}
		Assert.Equal (200f, body.anchoredPosition.y);
		// One notch back up gives 180.
		Input.mouseScrollDelta = new Vector2 (0f, 1f);
		Engine.Frame ();
		Assert.Equal (180f, body.anchoredPosition.y);
		// Once the page has been scrolled, the arrows fade out within 70 frames.
		Assert.True (Engine.RunUntil (() => !scrolling.Arrows.gameObject.activeSelf, 70));

		// The arrows show only the first time.
		selection.ShowPage ();
		// Opening the reader a second time does not bring the arrows back.
		Assert.False (scrolling.Arrows.gameObject.activeSelf);
		body = pagination.Newspapers[0].GetComponent<RectTransform> ();
		Assert.Equal (Vector2.zero, body.anchoredPosition);

		// A stick scrolls 2.2 a frame; during a cutscene the page stays.
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		// Ten frames at 2.2 a frame give 22.
		Engine.SetActionAxis ("Vertical", -1f);
		Engine.Frames (10);
		Assert.Equal (22f, body.anchoredPosition.y, 3);
		// During a cutscene the stick no longer moves the page.
		KickStarter.stateHandler.StartCutscene ();
		Engine.Frames (5);
		Assert.Equal (22f, body.anchoredPosition.y, 3);
	}

	[Fact]
	public void J_ResolutionSelection ()
	{
		KickStarter.CreateGameEngine ();
		// The screen is 1920 by 1080, which is the size shown first.
		Engine.SetScreen (1920, 1080);
		// The display's modes, lowest first as Unity lists them.
		Engine.SetResolutions (new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 144 });
		Screen.fullScreen = true;
		var right = MakeElement<MenuButton> ("ResolutionRight");
		var apply = MakeElement<MenuButton> ("ResolutionApply");
		var fullscreen = MakeElement<MenuToggle> ("Fullscreen");
		// The Options menu holds the right, left, apply and fullscreen elements.
		Menu options = MakeMenu ("Options", right, MakeElement<MenuButton> ("ResolutionLeft"), apply, fullscreen);
		options.TurnOn (false);
		var selection = new GameObject ("Resolution", typeof (RectTransform)).AddComponent<ResolutionSelection> ();
		selection.Text = new GameObject ("ResolutionText").AddComponent<Text> ();
		// After one frame the current size is shown. Apply is hidden because nothing has changed,
		// and the toggle is on.
		Engine.Frame ();
		Assert.Equal ("1920 x 1080", selection.Text.text);
		Assert.False (apply.IsVisible);
		Assert.True (fullscreen.isOn);

		// One entry a size, at its best refresh rate: 1280 x 720, 1920 x 1080 (144 Hz); right wraps to the first.
		right.ProcessClick (options, 0, MouseState.SingleClick);
		Assert.Equal ("1280 x 720", selection.Text.text);
		Assert.True (apply.IsVisible);
		// Apply sets that size, keeps fullscreen, and hides itself again.
		apply.ProcessClick (options, 0, MouseState.SingleClick);
		Assert.Equal (1280, Screen.width);
		Assert.Equal (720, Screen.height);
		Assert.True (Screen.fullScreen);
		Assert.False (apply.IsVisible);

		// The toggle windows the game at the current size; a change made elsewhere comes back to the toggle.
		fullscreen.ProcessClick (options, 0, MouseState.SingleClick);
		Assert.Equal (FullScreenMode.Windowed, Screen.fullScreenMode);
		// Two frames later the toggle reads windowed.
		Engine.Frames (2);
		Assert.False (fullscreen.isOn);
		// When fullscreen is set elsewhere, the toggle follows within two frames.
		Screen.fullScreen = true;
		Engine.Frames (2);
		Assert.True (fullscreen.isOn);

		// The game is windowed first, so the reset has to switch fullscreen back on.
		Screen.fullScreen = false;
		Engine.Frames (2);
		// The reset picks 1920 x 1080 at its best rate of 144 Hz, in FullScreenWindow mode.
		selection.ResetToDefault ();
		Assert.Equal (1920, Screen.width);
		Assert.Equal (FullScreenMode.FullScreenWindow, Screen.fullScreenMode);
		Assert.Equal (144, Engine.RefreshRate);
		Assert.Equal ("1920 x 1080", selection.Text.text);
	}

	[Fact]
	public void J_OptionsReset ()
	{
		KickStarter.CreateGameEngine ();
		// Global variable 5, Vibration, is what the reset toggle writes.
		KickStarter.variablesManager.vars.Add (new GVar (5) { label = "Vibration", type = VariableType.Boolean });
		var uploaded = new List<GVar> ();
		// Records every variable the event manager reports as uploaded.
		KickStarter.eventManager.OnUploadVariable += (variable, variables) => uploaded.Add (variable);
		var defaults = MakeElement<MenuButton> ("Defaults");
		var vibration = MakeElement<MenuToggle> ("VibrationToggle");
		// There are four sliders, each set to its own volume type.
		var sliders = new[] { (AC_SliderType.Master, "MasterSlider"), (AC_SliderType.Speech, "SpeechSlider"), (AC_SliderType.Music, "MusicSlider"), (AC_SliderType.SFX, "SFXSlider") }.Select (s =>
		{
			var slider = MakeElement<MenuSlider> (s.Item2);
			slider.sliderType = s.Item1;
			return slider;
		}).ToArray ();
		Menu options = MakeMenu ("Options", sliders.Concat (new MenuElement[] { defaults, vibration }).ToArray ());
		options.TurnOn (false);
		var window = new GameObject ("OptionsWindow");
		// SetDefaults is given the window root, under which the two reset components sit.
		window.AddComponent<SetDefaults> ().WindowRoot = window;
		var toggle = Child (window, "Vibration").AddComponent<ResetToggle> ();
		toggle.ToggleName = "VibrationToggle";
		toggle.VariableName = "Vibration";
		// The vibration reset names the menu toggle and the global variable, with true as the
		// default.
		toggle.DefaultValue = true;
		Child (window, "Volumes").AddComponent<ResetVolumes> ();
		// The default volumes are all different, so each slider's reset can be told apart.
		KickStarter.settingsManager.defaultMasterVolume = 0.8f;
		KickStarter.settingsManager.defaultSpeechVolume = 0.7f;
		KickStarter.settingsManager.defaultMusicVolume = 0.6f;
		KickStarter.settingsManager.defaultSfxVolume = 0.5f;
		Engine.Frame ();
		// All sliders are moved to 0.1 and the upload list is cleared, so only the reset's uploads
		// are counted.
		foreach (MenuSlider slider in sliders)
		{
			slider.ChangeValue (0.1f);
		}
		uploaded.Clear ();

		// One click on Defaults turns the toggle on and sets the variable to true, uploading it
		// exactly once as id 5. It also returns each slider and volume to its default.
		defaults.ProcessClick (options, 0, MouseState.SingleClick);
		Assert.True (vibration.isOn);
		Assert.True (GlobalVariables.GetBooleanValue (5));
		Assert.Equal (5, Assert.Single (uploaded).id);
		Assert.Equal (new[] { 0.8f, 0.7f, 0.6f, 0.5f }, sliders.Select (s => s.amount));
		Assert.Equal (new[] { 0.8f, 0.7f, 0.6f, 0.5f }, new[] { Options.GetMasterVolume (), Options.GetSpeechVolume (), Options.GetMusicVolume (), Options.GetSFXVolume () });
	}

	[Fact]
	public void J_OpenLink ()
	{
		KickStarter.CreateGameEngine ();
		// German becomes language 1.
		KickStarter.speechManager.languages.Add ("German");
		new GameObject ("Input").AddComponent<RewiredInputListener> ();
		var store = MakeElement<MenuButton> ("Store");
		Menu demo = MakeMenu ("Demo", store);
		// A second menu also has a button named "Store".
		var otherStore = MakeElement<MenuButton> ("Store");
		Menu other = MakeMenu ("Extras", otherStore);
		var banner = new GameObject ("Banner");
		banner.SetActive (false);
		var image = banner.AddComponent<Image> ();
		// TranslatedImage swaps the banner sprite by language, using the link's images.
		banner.AddComponent<TranslatedImage> ();
		var link = banner.AddComponent<OpenLink> ();
		// The image list follows the language list: "Original" first, then "German".
		link.Images = new TranslationImages { Languages = { "Original", "German" }, Images = { MakeSprite ("BuyEN", 8, 8), MakeSprite ("BuyDE", 8, 8) } };
		link.LinkGOG = "https://store.example/demo";
		link.ACButtonName = "Store";
		// ControllerButton names the Rewired action that also opens the link.
		link.ControllerButton = "OpenStore";
		banner.SetActive (true);
		Engine.Frame ();
		// The sprite follows the language change at once, without a frame in between.
		Assert.Equal ("BuyEN", image.sprite.name);
		Options.SetLanguage (1);
		Assert.Equal ("BuyDE", image.sprite.name);
		var log = CaptureLog ();
		// Openings are read from the log lines that contain "OpenURL".
		List<string> Opened () => log.Where (l => l.Contains ("OpenURL")).ToList ();

		// The Demo menu's Store button opens the link once.
		store.ProcessClick (demo, 0, MouseState.SingleClick);
		Assert.Equal (new[] { "Log: OpenURL: https://store.example/demo" }, Opened ());
		// The Extras click and the controller press together add exactly one more opening.
		otherStore.ProcessClick (other, 0, MouseState.SingleClick);
		Press ("OpenStore");
		Assert.Equal (2, Opened ().Count);
		// During a cutscene the controller press opens nothing. With the link emptied, neither the
		// press nor the click opens anything.
		KickStarter.stateHandler.StartCutscene ();
		Press ("OpenStore");
		KickStarter.stateHandler.EndCutscene ();
		link.LinkGOG = "";
		Press ("OpenStore");
		store.ProcessClick (demo, 0, MouseState.SingleClick);
		Assert.Equal (2, Opened ().Count);
	}

	[Fact]
	public void J_InputMethod ()
	{
		KickStarter.CreateGameEngine ();
		// Chinese becomes language 1.
		KickStarter.speechManager.languages.Add ("Chinese");
		new GameObject ("Highlights").AddComponent<HotspotHighlightsSwitcher> ();
		new GameObject ("Input").AddComponent<RewiredInputListener> ();
		var changes = new List<InputMethod> ();
		// Records each input method the listener switches to.
		RewiredInputListener.InputMethodChanged += changes.Add;
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		// After one frame the controller input method has set direct movement, vicinity detection,
		// no drag-and-drop, and keyboard menus.
		Engine.Frame ();
		Assert.Equal (MovementMethod.Direct, KickStarter.settingsManager.movementMethod);
		Assert.Equal (HotspotDetection.PlayerVicinity, KickStarter.settingsManager.hotspotDetection);
		Assert.False (KickStarter.settingsManager.inventoryDragDrop);
		Assert.True (KickStarter.playerInput.canKeyboardControlMenusDuringGameplay);
		var log = CaptureLog ();

		// A mouse click brings back mouse and keyboard, once.
		Engine.SetAction ("InteractionA", true, Rewired.ControllerType.Mouse);
		// Two frames of mouse input switch the method back to mouse and keyboard.
		Engine.Frames (2);
		Engine.SetAction ("InteractionA", false, Rewired.ControllerType.Mouse);
		Assert.Equal (InputMethod.MouseAndKeyboard, KickStarter.settingsManager.inputMethod);
		Assert.Equal (MovementMethod.PointAndClick, KickStarter.settingsManager.movementMethod);
		Assert.Equal (HotspotDetection.MouseOver, KickStarter.settingsManager.hotspotDetection);
		Assert.True (KickStarter.settingsManager.inventoryDragDrop);
		Assert.Equal (new[] { InputMethod.MouseAndKeyboard }, changes);
		Assert.Contains ("Log: Mouse or keyboard input detected. Enabling KB + M controls.", log);

		// Keys pressed while F12 is held don't count; other keys do.
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		// A keyboard Screenshot action while F12 is held does not switch the method.
		Engine.SetKey (KeyCode.F12, true);
		Engine.SetAction ("Screenshot", true, Rewired.ControllerType.Keyboard);
		Engine.Frame ();
		Assert.Equal (InputMethod.KeyboardOrController, KickStarter.settingsManager.inputMethod);
		// With F12 released and Screenshot still held, the next frame switches the method.
		Engine.SetKey (KeyCode.F12, false);
		Engine.Frame ();
		Engine.SetAction ("Screenshot", false, Rewired.ControllerType.Keyboard);
		Assert.Equal (InputMethod.MouseAndKeyboard, KickStarter.settingsManager.inputMethod);

		// In Chinese the gamepad is off.
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		// Chinese forces mouse and keyboard on the next frame.
		Options.SetLanguage (1);
		Engine.Frame ();
		Assert.Equal (InputMethod.MouseAndKeyboard, KickStarter.settingsManager.inputMethod);
		// The held Jump action is not read while Chinese is active. Back in the original language
		// it is read.
		Engine.SetAction ("Jump", true);
		Engine.Frame ();
		Assert.False (KickStarter.playerInput.InputGetButton ("Jump"));
		Options.SetLanguage (0);
		Engine.Frame ();
		Assert.True (KickStarter.playerInput.InputGetButton ("Jump"));
	}

	[Fact]
	public void J_PooledMovers ()
	{
		var start = new GameObject ("Start").transform;
		var end = new GameObject ("End").transform;
		// The end is at x 10 with scale 2, so along the way x is 10 × progress and the scale is 1
		// + progress.
		end.localPosition = new Vector3 (10f, 0f, 0f);
		end.localScale = new Vector3 (2f, 2f, 1f);
		var pool = new GameObject ("Traffic");
		// The pool stays inactive until its movers, pool and ordering are all set.
		pool.SetActive (false);
		var movers = Enumerable.Range (0, 3).Select (i =>
		{
			var car = Child (pool, "Car" + i);
			car.AddComponent<SpriteRenderer> ();
			var mover = car.AddComponent<ObjectMoveToPoint> ();
			mover.StartPoint = start;
			mover.EndPoint = end;
			mover.MoveTime = 1f;
			// The movers go one way only, from start to end.
			mover.BothDirections = false;
			return mover;
		}).ToArray ();
		var animatedPool = pool.AddComponent<AnimatedObjectsPool> ();
		// All three may move at once, and prewarming spreads them along the path.
		animatedPool.MaxNumberOfAnimating = 3;
		animatedPool.ShouldPreWarm = true;
		var order = pool.AddComponent<OrderByElapsed> ();
		order.Pool = animatedPool;
		// Sorting orders count down from 10.
		order.SortOrderStart = 10;
		pool.SetActive (true);
		int Order (ObjectMoveToPoint m) => m.GetComponent<SpriteRenderer> ().sortingOrder;

		// Prewarmed a third apart; at 10 fps they stand on whole tenths of the way, the furthest drawn lowest.
		Engine.Frame ();
		// The movers are ranked by progress so the checks can follow each one.
		ObjectMoveToPoint[] byProgress = movers.OrderBy (m => m.ElapsedNormalized).ToArray ();
		// A third apart would be 0, 0.333 and 0.667. At the 10 fps step they read 0, 0.3 and 0.6,
		// with x at 10 × that.
		Assert.Equal (new[] { 0f, 0.3f, 0.6f }, byProgress.Select (m => (float) System.Math.Round (m.ElapsedNormalized, 4)));
		Assert.Equal (new[] { 0f, 3f, 6f }, byProgress.Select (m => (float) System.Math.Round (m.transform.localPosition.x, 4)));
		// The furthest, at 0.6, is scaled 1 + 0.6 = 1.6.
		Assert.Equal (1.6f, byProgress[2].transform.localScale.x, 4);
		// Drawn lowest means the furthest gets the smallest order: 10, 9, 8.
		Assert.Equal (new[] { 10, 9, 8 }, byProgress.Select (Order));
		// 0.05 s later the last is 0.717 of the way, shown at the 0.7 step.
		Engine.Frames (3);
		// The shown position is 10 × 0.7 = 7.
		Assert.Equal (7f, byProgress[2].transform.localPosition.x, 4);

		// The furthest arrives, hides, and starts again from the start, now drawn on top.
		Assert.True (Engine.RunUntil (() => byProgress[2].ElapsedNormalized < 0.5f, 30));
		Assert.InRange (Time.time, 0.33f, 0.37f);
		Assert.True (byProgress[2].IsAnimating);
		Assert.True (byProgress[2].gameObject.activeSelf);
		// The mover has restarted at x 0.
		Assert.Equal (0f, byProgress[2].transform.localPosition.x, 4);
		// Now the least advanced, it takes order 10, and the other two move to 9 and 8.
		Assert.Equal (new[] { 9, 8, 10 }, byProgress.Select (Order));
	}

	[Fact]
	public void J_Portraits ()
	{
		KickStarter.CreateGameEngine ();
		// Global Weather is 1, which selects an entry of the colour override below.
		KickStarter.variablesManager.vars.Add (new GVar (1) { label = "Weather", type = VariableType.Integer, val = 1 });
		var left = MakeElement<MenuGraphic> ("PortraitLeft");
		var right = MakeElement<MenuGraphic> ("PortraitRight");
		Menu menu = MakeMenu ("Portraits", left, right);
		var eric = new GameObject ("Eric").AddComponent<Player> ();
		// The player's child sprite carries the tint that the portrait copies.
		Child (eric.gameObject, "Sprite").AddComponent<SpriteRenderer> ().color = new Color (0.5f, 0.6f, 0.7f, 1f);
		eric.portraitIcon.texture = new Texture2D (4, 4) { name = "EricFace" };
		var kathy = new GameObject ("Kathy").AddComponent<NPC> ();
		kathy.portraitIcon.texture = new Texture2D (4, 4) { name = "KathyFace" };
		var portraits = new GameObject ("PortraitsHandler").AddComponent<Portraits> ();
		// One CanvasGroup per side; its alpha is what fades.
		portraits.m_LeftPortraitRoot = new GameObject ("Left").AddComponent<CanvasGroup> ();
		portraits.m_RightPortraitRoot = new GameObject ("Right").AddComponent<CanvasGroup> ();
		Engine.Frame ();
		// Both sides start hidden.
		Assert.Equal (0f, portraits.m_LeftPortraitRoot.alpha);

		// The player's portrait fades in on the left at 8 a second, tinted like the player's sprite.
		KickStarter.dialog.StartDialog (eric, "Hi there, it is me.");
		// Speech turns the Portraits menu on and puts the player's face on the left.
		Assert.True (menu.IsOn ());
		Assert.Equal ("EricFace", portraits.CurrentLeftPortraitName);
		// Six frames are 0.1 s, and at 8 a second that gives 0.8.
		Engine.Frames (6);
		Assert.Equal (0.8f, portraits.m_LeftPortraitRoot.alpha, 3);
		Assert.Equal (0f, portraits.m_RightPortraitRoot.alpha);
		// Each channel of the portrait is 1.1 × the sprite's: 0.5, 0.6, 0.7 becomes 0.55, 0.66,
		// 0.77.
		Assert.Equal (new Color (0.55f, 0.66f, 0.77f, 1f), left.uiImage.color);

		// Another speaker takes the right side at once; the weather's colour wins where the scene sets one.
		new GameObject ("PortraitTint").AddComponent<PortraitColorOverride> ().Colors = new[] { default (Color), new Color (0.2f, 0.3f, 0.4f, 0f), default (Color) };
		// A new speaker takes the right side, and the left drops to 0 at once.
		KickStarter.dialog.StartDialog (kathy, "Hey.");
		Assert.Equal (0f, portraits.m_LeftPortraitRoot.alpha);
		Assert.Equal ("KathyFace", portraits.CurrentRightPortraitName);
		// Eight frames (about 0.133 s) bring the right side to full.
		Engine.Frames (8);
		Assert.Equal (1f, portraits.m_RightPortraitRoot.alpha);
		// Weather 1 picks the second colour. Its alpha of 0 is not used, and the portrait is shown
		// with alpha 1.
		Assert.Equal (new Color (0.2f, 0.3f, 0.4f, 1f), right.uiImage.color);

		// When she stops, her portrait stays 0.1 s, fades out at 5 a second, and the menu closes.
		KickStarter.dialog.EndSpeechByCharacter (kathy);
		// After five frames (about 0.083 s) the portrait is still held. After seven (about 0.117
		// s) the 0.1 s hold has passed.
		Engine.Frames (5);
		Assert.True (portraits.RightPortraitEnabled);
		Engine.Frames (2);
		Assert.False (portraits.RightPortraitEnabled);
		Assert.True (menu.IsOn ());
		// Fading from 1 to 0 at 5 a second takes 0.2 s, or 12 frames, which fits within 14. Then
		// the menu closes.
		Assert.True (Engine.RunUntil (() => menu.IsOff (), 14));
		Assert.Equal (0f, portraits.m_RightPortraitRoot.alpha);

		// Hidden while its parent is off, they go at once.
		var parent = new GameObject ("PortraitsParent");
		portraits.transform.SetParent (parent.transform);
		// The portraits are shown and given eight frames before the parent is switched off.
		portraits.ShowPortraits ();
		Engine.Frames (8);
		parent.SetActive (false);
		// With the parent off, hiding is immediate.
		portraits.HidePortraits ();
		Assert.False (portraits.LeftPortraitEnabled);
		Assert.Equal (0f, portraits.m_LeftPortraitRoot.alpha);
	}

	[Fact]
	public void J_NoteCollections ()
	{
		KickStarter.CreateGameEngine ();
		// The Notebook on the "GameEngine" object is the instance that GetInstance returns.
		var notebook = new GameObject ("GameEngine").AddComponent<Notebook> ();
		Assert.Same (notebook, Notebook.GetInstance ());
		// Removing a note moves it to the Removed list.
		Notebook.Clues.Add (eClue.Soothsayer);
		Notebook.Clues.Remove (eClue.Soothsayer);
		Assert.Empty (Notebook.Clues.All);
		Assert.Equal (new[] { eClue.Soothsayer }, Notebook.Clues.Removed);
		Assert.True (Notebook.Clues.HasNoteBeenRemoved (eClue.Soothsayer));

		// Saved as one byte a note.
		Notebook.Clues.LoadAll (new byte[] { 2, 3 });
		Assert.Equal (new[] { eClue.DebraSinclair, eClue.JaneDoe }, Notebook.Clues.All);
		Assert.Equal (new byte[] { 2, 3 }, Notebook.Clues.GetAllSaveData ());
		// The removed save data holds Soothsayer as byte 0.
		Assert.Equal (new byte[] { 0 }, Notebook.Clues.GetRemovedSaveData ());
		// Loading null empties the removed list.
		Notebook.Clues.LoadRemoved (null);
		Assert.Empty (Notebook.Clues.Removed);

		// Unlocking everything is for debug builds only; it skips the count and notes read from a variable.
		notebook.DebugUnlockAllPhoneNumbers ();
		// Outside a debug build, nothing is unlocked.
		Assert.Empty (Notebook.PhoneNumbers.All);
		Debug.isDebugBuild = true;
		notebook.DebugUnlockAllPhoneNumbers ();
		notebook.DebugUnlockAllClues ();
		// All six phone numbers, 0 to 5, are unlocked in order.
		Assert.Equal (Enumerable.Range (0, 6).Select (i => (ePhoneNumber) i), Notebook.PhoneNumbers.All);
		// Every clue except two is unlocked.
		Assert.Equal (System.Enum.GetValues (typeof (eClue)).Length - 2, Notebook.Clues.AllCount);
		Assert.DoesNotContain (eClue.CalendarNote, Notebook.Clues.All);
		// JaneDoe, which was already held, is not added twice.
		Assert.Single (Notebook.Clues.All, eClue.JaneDoe);
	}

	// A UI object named after a menu element, with an Image and the given button type (null: none).
	static GameObject UI (Transform parent, string name, System.Type button = null)
	{
		var go = new GameObject (name, typeof (RectTransform));
		go.transform.SetParent (parent);
		var image = go.AddComponent<Image> ();
		// Selectable.image sets the button's target graphic to this image. A type that is not a
		// UnityEngine.UI.Button fails the cast.
		if (button != null)
		{
			((Button) go.AddComponent (button)).image = image;
		}
		return go;
	}

	// The notebook as the game's scenes have it: the "Notebook" menu and its canvas helpers, the Portraits and Subtitles
	// menus, the player, and the Notebook on the "GameEngine" object. Two note rows.
	static Notebook MakeNotebook ()
	{
		KickStarter.CreateGameEngine ();
		// Inventory item 0 is the notebook that Show takes away and later gives back.
		KickStarter.inventoryManager.items.Add (new InvItem (0, "Notebook"));
		new GameObject ("Highlights").AddComponent<HotspotHighlightsSwitcher> ();
		new GameObject ("SceneSettings").AddComponent<SceneSettings> ();
		var player = new GameObject ("Eric").AddComponent<Player> ();
		player.portraitIcon.texture = new Texture2D (4, 4) { name = "EricFace" };
		Canvas canvas = MakeCanvas ("NotebookCanvas");
		var elements = new List<MenuElement> ();
		// Add<T> makes a menu element and a canvas object with the same title, so each element has
		// its UI object.
		void Add<T> (string title, System.Type button) where T : MenuElement
		{
			elements.Add (MakeElement<T> (title));
			UI (canvas.transform, title, button);
		}
		// Two note buttons make the two rows per page.
		Add<MenuButton> ("btnNote1", typeof (NotebookButton));
		Add<MenuButton> ("btnNote2", typeof (NotebookButton));
		foreach (string arrow in new[] { "btnNoteLeft", "btnNoteRight" })
		{
			Add<MenuButton> (arrow, typeof (CustomButton));
			// A hidden arrow keeps its object (the sizing reads its images), as the menu sets it.
			elements[elements.Count - 1].uiSelectableHideStyle = UISelectableHideStyle.DisableInteractability;
			// Each arrow has an "Arrow" image child, whose sprite and size change with the layout.
			UI (canvas.transform.Find (arrow), "Arrow");
		}
		foreach (string title in new[] { "btnNoteClose", "CluesTab", "ContactsTab", "TasksTab" })
		{
			Add<MenuButton> (title, typeof (CustomButton));
		}
		// These two use the plain Button type.
		Add<MenuButton> ("btnBoundaryClose", typeof (Button));
		Add<MenuButton> ("HotspotInquiry", typeof (Button));
		// The panels get no button.
		Add<MenuPanel> ("NotebookBackground", null);
		Add<MenuPanel> ("TasksParent", null);
		// The grid sits under "Notes", whose Image is the notes background.
		var grid = new GameObject ("Grid", typeof (RectTransform)).AddComponent<GridLayoutGroup> ();
		grid.transform.SetParent (UI (canvas.transform, "Notes").transform);
		var variables = canvas.gameObject.AddComponent<Variables> ();
		foreach (string label in new[] { "EditAction", "NewText", "TextButtonName" })
		{
			// The first three variables are strings.
			variables.vars.Add (new GVar (variables.vars.Count) { label = label, type = VariableType.String });
		}
		foreach (string label in new[] { "NewTextID", "NoteType", "KeepOpenAfter", "ChangingMoreNotes", "SkipTextAnimation" })
		{
			// The N-named variables, NewTextID and NoteType, are integers; KeepOpenAfter,
			// ChangingMoreNotes and SkipTextAnimation are Booleans.
			variables.vars.Add (new GVar (variables.vars.Count) { label = label, type = label.StartsWith ("N") ? VariableType.Integer : VariableType.Boolean });
		}
		var sizing = canvas.gameObject.AddComponent<NotebookSizing> ();
		// Regular and big versions of the background, arrow and close sprites. The big ones are
		// used in the Chinese layout.
		sizing.noteBGRegular = MakeSprite ("NotesSmall", 100, 50);
		sizing.noteBGBig = MakeSprite ("NotesBig", 150, 80);
		sizing.arrowSpriteRegular = MakeSprite ("ArrowSmall", 8, 6);
		sizing.arrowSpriteBig = MakeSprite ("ArrowBig", 12, 9);
		sizing.xSpriteRegular = MakeSprite ("XSmall", 7, 7);
		sizing.xSpriteBig = MakeSprite ("XBig", 11, 11);
		// Inquiry mode gets a blocker image, the inquiry button, its images, and a sliding panel.
		var inquiry = canvas.gameObject.AddComponent<HotspotInquiryMode> ();
		inquiry.toDisableOnInquiry = UI (canvas.transform, "Blocker").GetComponent<Image> ();
		inquiry.inquiryButton = canvas.transform.Find ("HotspotInquiry").GetComponent<Button> ();
		inquiry.images = canvas.gameObject.AddComponent<HotspotInquiryImages> ();
		var slider = UI (canvas.transform, "Slider").AddComponent<AnimatedRectTransformMove> ();
		slider.TargetTransform = slider.GetComponent<RectTransform> ();
		slider.EndPosition = UI (canvas.transform, "SliderEnd").GetComponent<RectTransform> ();
		inquiry.notebookSlider = slider;
		canvas.gameObject.AddComponent<NotebookTabs> ();
		// The Notebook menu is built from the canvas and takes every element made above.
		NewMenu ("Notebook", canvas).elements.AddRange (elements);

		Canvas portraitsCanvas = MakeCanvas ("PortraitsCanvas");
		var portraits = portraitsCanvas.gameObject.AddComponent<Portraits> ();
		portraits.m_LeftPortraitRoot = UI (portraitsCanvas.transform, "Left").AddComponent<CanvasGroup> ();
		portraits.m_RightPortraitRoot = UI (portraitsCanvas.transform, "Right").AddComponent<CanvasGroup> ();
		// The Portraits menu has its own canvas and two graphic elements.
		NewMenu ("Portraits", portraitsCanvas, MakeElement<MenuGraphic> ("PortraitLeft"), MakeElement<MenuGraphic> ("PortraitRight"));
		// An empty Subtitles menu completes the set of menus.
		MakeMenu ("Subtitles");

		var notebook = new GameObject ("GameEngine").AddComponent<Notebook> ();
		// These colours are for normal and greyed-out note buttons.
		notebook.normalColor = new Color (0.1f, 0.2f, 0.3f, 1f);
		notebook.greyedOutColor = new Color (0.5f, 0.5f, 0.5f, 1f);
		return notebook;
	}

	[Fact]
	public void J_NotebookLayout ()
	{
		Notebook notebook = MakeNotebook ();
		// Chinese becomes language 1.
		KickStarter.speechManager.languages.Add ("Chinese");
		Notebook.Clues.Add (eClue.Soothsayer);
		Notebook.PhoneNumbers.Add (ePhoneNumber.AzureSkyMotel);
		// The notebook opens on the clues page.
		notebook.Show (eNoteType.Clue, null);
		Menu menu = PlayerMenus.GetMenuWithName ("Notebook");
		Assert.True (menu.IsOn ());
		Transform canvas = menu.RuntimeCanvas.transform;
		var grid = canvas.GetComponentInChildren<GridLayoutGroup> ();
		var background = canvas.Find ("Notes").GetComponent<Image> ();
		// The regular layout: cells of 105 by 10, the grid 10 down, and the small background.
		Assert.Equal (new Vector2 (105f, 10f), grid.cellSize);
		Assert.Equal (-10f, grid.GetComponent<RectTransform> ().anchoredPosition.y);
		Assert.Equal ("NotesSmall", background.sprite.name);
		// With only one clue held, the second row is hidden.
		Assert.Equal ("The Soothsayer", ((MenuButton) menu.GetElementWithName ("btnNote1")).label);
		Assert.False (menu.GetElementWithName ("btnNote2").IsVisible);
		// The open page's tab is hidden, the others shown.
		Assert.False (menu.GetElementWithName ("CluesTab").IsVisible);
		Assert.True (menu.GetElementWithName ("ContactsTab").IsVisible);
		// The close button uses the small X sprite.
		Assert.Equal ("XSmall", canvas.Find ("btnNoteClose").GetComponent<Image> ().sprite.name);

		// Chinese takes the big layout: its background, cells, offset, arrows and close button.
		Options.SetLanguage (1);
		// Changing page after the language change applies the big layout.
		notebook.SetPage (eNoteType.Contact);
		Assert.Equal (new Vector2 (142f, 17f), grid.cellSize);
		Assert.Equal (-12f, grid.GetComponent<RectTransform> ().anchoredPosition.y);
		Assert.Equal ("NotesBig", background.sprite.name);
		// The background takes the big sprite's size of 150 by 80.
		Assert.Equal (new Vector2 (150f, 80f), background.rectTransform.sizeDelta);
		Image arrow = canvas.Find ("btnNoteLeft/Arrow").GetComponent<Image> ();
		Assert.Equal ("ArrowBig", arrow.sprite.name);
		// The arrow takes the big sprite's size of 12 by 9.
		Assert.Equal (new Vector2 (12f, 9f), arrow.rectTransform.sizeDelta);
		// The close button uses a colour-tint transition.
		Assert.Equal (Selectable.Transition.ColorTint, canvas.Find ("btnNoteClose").GetComponent<Button> ().transition);
		Assert.False (menu.GetElementWithName ("ContactsTab").IsVisible);
		Assert.True (menu.GetElementWithName ("CluesTab").IsVisible);
		// The contacts page shows each number together with its name.
		Assert.Equal ("Azure Sky Motel 555-693163", ((MenuButton) menu.GetElementWithName ("btnNote1")).label);

		// On a touch screen a note button has no highlight of its own.
		var note = canvas.Find ("btnNote1").GetComponent<NotebookButton> ();
		// With the mouse, a note button's normal colour is the notebook's normalColor.
		Assert.Equal (notebook.normalColor, note.colors.normalColor);
		KickStarter.settingsManager.inputMethod = InputMethod.TouchScreen;
		// After switching to touch, flipping interactable off and on comes before the colour
		// check.
		note.interactable = false;
		note.interactable = true;
		Assert.Equal (note.colors.normalColor, note.colors.highlightedColor);
		Assert.Equal (note.colors.normalColor, note.colors.pressedColor);
	}

	// A list asset run in the background, with a string parameter 0 and a step that counts its runs.
	static ActionListAsset AssetWithText (out Count runs)
	{
		// The background list takes parameter 0, which receives a note's name, and its one step
		// counts its runs.
		var asset = ScriptableObject.CreateInstance<ActionListAsset> ();
		asset.actionListType = ActionListType.RunInBackground;
		asset.parameters.Add (new ActionParameter (0) { parameterType = ParameterType.String });
		runs = ScriptableObject.CreateInstance<Count> ();
		asset.actions.Add (runs);
		return asset;
	}

	[Fact]
	public void J_NotebookUI ()
	{
		Notebook notebook = MakeNotebook ();
		Menu menu = PlayerMenus.GetMenuWithName ("Notebook");
		// Item 0 is given first, so that its removal can be seen.
		KickStarter.runtimeInventory.Add (0);
		var call = new GameObject ("CallContact").AddComponent<CallAL> ();
		call.ALToRun = AssetWithText (out Count calls);
		notebook.CallContactActionList = call;
		Notebook.PhoneNumbers.Add (ePhoneNumber.AzureSkyMotel);
		// Two contacts: AzureSkyMotel in the first row and JK in the second.
		Notebook.PhoneNumbers.Add (ePhoneNumber.JK);
		var kathy = new GameObject ("Kathy").AddComponent<NPC> ();
		kathy.portraitIcon.texture = new Texture2D (4, 4) { name = "KathyFace" };
		Engine.Frame ();

		// On the phone with someone: only the contacts page, and the notebook leaves the inventory.
		notebook.Show (eNoteType.Contact, kathy);
		Assert.True (menu.IsOn ());
		Assert.DoesNotContain (KickStarter.runtimeInventory.localItems, i => i.id == 0);
		// With a caller, the tabs and the inquiry button are hidden.
		Assert.All (new[] { "CluesTab", "ContactsTab", "TasksTab", "HotspotInquiry" }, t => Assert.False (menu.GetElementWithName (t).IsVisible));
		Assert.Equal ("JK 555-611537", ((MenuButton) menu.GetElementWithName ("btnNote2")).label);

		// A number calls it and hides the notebook until the call's cutscene ends.
		((MenuButton) menu.GetElementWithName ("btnNote2")).ProcessClick (menu, 0, MouseState.SingleClick);
		// The call list runs once with "JK" as its parameter.
		Assert.Equal (1, calls.Runs);
		Assert.Equal ("JK", call.ALToRun.parameters[0].stringValue);
		Assert.False (menu.IsOn ());
		Assert.True (Notebook.WaitingToOpenNotebook);

		// Cancel closes it, giving movement and the notebook item back.
		KickStarter.playerInput.InputGetButtonDownDelegate = name => name == "UICancel";
		Engine.Frame ();
		// The delegate is cleared so that later frames do not cancel again.
		KickStarter.playerInput.InputGetButtonDownDelegate = null;
		Assert.False (KickStarter.stateHandler.MovementIsOff);
		Assert.False (Notebook.WaitingToOpenNotebook);
		// The notebook item returns a frame later.
		Engine.Frame ();
		Assert.Contains (KickStarter.runtimeInventory.localItems, i => i.id == 0);
		notebook.Show (eNoteType.Contact, kathy);
		Assert.True (menu.IsOn ());

		// A new room cancels any pop-up.
		notebook.CancelPopupActionList = LoggingList ("Pop-up cancelled");
		var log = CaptureLog ();
		// Changing scene runs the cancel list, which logs its message.
		KickStarter.sceneChanger.ChangeScene ("Motel");
		Assert.Contains ("Log: : Pop-up cancelled", log);
	}

	[Fact]
	public void J_NotebookUI_ClueAsksTheCharacterAndGreysOut ()
	{
		Notebook notebook = MakeNotebook ();
		Menu menu = PlayerMenus.GetMenuWithName ("Notebook");
		Notebook.Clues.Add (eClue.Soothsayer);
		Notebook.Clues.Add (eClue.JaneDoe);
		Notebook.Clues.Add (eClue.ArtsNewLead);
		var kathy = new GameObject ("Kathy");
		// ConstantID 77 is the character id that greying is checked against.
		kathy.AddComponent<ConstantID> ().constantID = 77;
		var npc = kathy.AddComponent<NPC> ();
		var telvora = kathy.AddComponent<TelvoraChar> ();
		telvora.m_NotebookInquiry = AssetWithText (out Count asked);
		telvora.m_NotebookEnd = AssetWithText (out Count ended);
		// With a character, the inquiry button is shown.
		notebook.Show (eNoteType.Clue, npc);
		Assert.True (menu.GetElementWithName ("HotspotInquiry").IsVisible);
		// Two rows a page: the third clue is on the next page.
		Assert.False (menu.GetElementWithName ("btnNoteLeft").IsVisible);
		Assert.True (menu.GetElementWithName ("btnNoteRight").IsVisible);
		((MenuButton) menu.GetElementWithName ("btnNoteRight")).ProcessClick (menu, 0, MouseState.SingleClick);
		Assert.Equal ("Art's new lead?", ((MenuButton) menu.GetElementWithName ("btnNote1")).label);
		Assert.False (menu.GetElementWithName ("btnNote2").IsVisible);
		Assert.True (menu.GetElementWithName ("btnNoteLeft").IsVisible);

		((MenuButton) menu.GetElementWithName ("btnNote1")).ProcessClick (menu, 0, MouseState.SingleClick);
		Assert.Equal (1, asked.Runs);
		Assert.Equal ("ArtsNewLead", telvora.m_NotebookInquiry.parameters[0].stringValue);
		// Greying applies to character 77 and this clue only.
		Assert.True (notebook.CheckIfGreyedOut (eClue.ArtsNewLead, 77));
		Assert.False (notebook.CheckIfGreyedOut (eClue.JaneDoe, 77));
		Assert.Equal (notebook.greyedOutColor, menu.RuntimeCanvas.transform.Find ("btnNote1").GetComponent<NotebookButton> ().colors.normalColor);

		// Hiding the notebook runs the end list once.
		notebook.Hide ();
		Assert.Equal (1, ended.Runs);
	}

	[Fact]
	public void J_NotebookUI_PlainCharacterClueRunsItsHotspotNote ()
	{
		Notebook notebook = MakeNotebook ();
		Menu menu = PlayerMenus.GetMenuWithName ("Notebook");
		Notebook.Clues.Add (eClue.Soothsayer);
		var bob = new GameObject ("Bob").AddComponent<NPC> ();
		// The hotspot's note interaction is keyed by the clue name "Soothsayer".
		bob.gameObject.AddComponent<Hotspot> ().noteInteractions.Add (new AC.Button { noteName = "Soothsayer", assetFile = AssetWithText (out Count asked) });
		notebook.Show (eNoteType.Clue, bob);
		((MenuButton) menu.GetElementWithName ("btnNote1")).ProcessClick (menu, 0, MouseState.SingleClick);
		Assert.Equal (1, asked.Runs);
	}

	[Fact]
	public void J_NotebookEdit ()
	{
		Notebook notebook = MakeNotebook ();
		// The writing list runs a HoldFor, so writing takes time.
		notebook.WriteNoteActionList = ScriptableObject.CreateInstance<ActionListAsset> ();
		notebook.WriteNoteActionList.actionListType = ActionListType.RunInBackground;
		notebook.WriteNoteActionList.actions.Add (ScriptableObject.CreateInstance<HoldFor> ());
		notebook.EndNoteActionList = AssetWithText (out Count _);
		Notebook.Clues.Add (eClue.Soothsayer);
		var add = ScriptableObject.CreateInstance<ActionAddNote> ();
		add.Note = "Pyre";
		// bShow makes the add open the notebook.
		add.bShow = true;
		var list = new GameObject ("GetPyre").AddComponent<ActionList> ();
		list.actionListType = ActionListType.RunInBackground;
		list.actions.Add (add);
		Variables variables = PlayerMenus.GetMenuWithName ("Notebook").RuntimeCanvas.GetComponent<Variables> ();

		// The note is written on the next free row while the writing list runs, and joins the clues only when it ends.
		list.Interact ();
		// The canvas variables hold the edit: its action, text, type and free row. The row is
		// btnNote2 because Soothsayer fills btnNote1.
		Assert.Equal ("Add", variables.GetVariable ("EditAction").TextValue);
		Assert.Equal ("Pyre", variables.GetVariable ("NewText").TextValue);
		Assert.Equal ((int) eNoteType.Clue, variables.GetVariable ("NoteType").IntegerValue);
		Assert.Equal ("btnNote2", variables.GetVariable ("TextButtonName").TextValue);
		Assert.True (notebook.IsWritingNote);
		// Sixty frames in, the note is not yet among the clues.
		Engine.Frames (60);
		Assert.DoesNotContain (eClue.Pyre, Notebook.Clues.All);
		Assert.True (Engine.RunUntil (() => !KickStarter.actionListManager.IsListRunning (list), 120));
		Assert.Equal (new[] { eClue.Soothsayer, eClue.Pyre }, Notebook.Clues.All);
		// The list ends 2.4 to 2.7 s in.
		Assert.InRange (Time.time, 2.4f, 2.7f);
		// The writing list's replace setup blanks the new text while the old one is struck, then puts it back.
		var setup = new GameObject ("ReplaceSetup").AddComponent<ReplaceNoteSetup> ();
		setup.Variables = variables;
		// SetupRemove empties NewText, and SetupAdd restores it.
		setup.SetupRemove ();
		Assert.Equal ("", variables.GetVariable ("NewText").TextValue);
		setup.SetupAdd ();
		Assert.Equal ("Pyre", variables.GetVariable ("NewText").TextValue);

		// Skipped while writing: the note is in at once and the writing ends.
		add.Note = "JaneDoe";
		list.Interact ();
		Engine.Frames (10);
		// Skipping ten frames into writing adds JaneDoe at once.
		list.Skip ();
		Assert.Contains (eClue.JaneDoe, Notebook.Clues.All);
		Assert.False (notebook.IsWritingNote);
		Assert.True (variables.GetVariable ("SkipTextAnimation").BooleanValue);

		var log = CaptureLog ();
		// A note that is already held only logs.
		notebook.MakeNoteAvailable (eClue.Pyre);
		Assert.Equal (new[] { "Log: Adding eClue Pyre but it's already found in notebook?" }, log);

		// Without showing the notebook, a replacement and a removal take effect when the edit completes.
		notebook.ReplaceNote (eClue.Pyre, eClue.PyreDealers);
		notebook.EditCompleted ();
		// The removal waits for EditCompleted.
		notebook.RemoveNote (eClue.Soothsayer);
		Assert.Contains (eClue.Soothsayer, Notebook.Clues.All);
		notebook.EditCompleted ();
		// PyreDealers takes Pyre's place in the order. Both the replaced and the removed notes go
		// to Removed, in that order.
		Assert.Equal (new[] { eClue.PyreDealers, eClue.JaneDoe }, Notebook.Clues.All);
		Assert.Equal (new[] { eClue.Pyre, eClue.Soothsayer }, Notebook.Clues.Removed);
	}

	[Fact]
	public void J_AchievementStore_MissingProfileIsWritten ()
	{
		KickStarter.CreateGameEngine ();
		// The same handler is used, but no profile file is written first.
		SaveSystem.SaveFileHandler = new DrariRel.SaveFileHandler_FurySdk ();
		string profile = System.IO.Path.Combine (Application.persistentDataPath, "FurySDK", "0", "profile.dat");
		var log = CaptureLog ();
		new GameObject ("Persistent").AddComponent<PersistentDataHandler> ();
		Engine.Frame ();
		// A missing file logs a warning and is written with the current three numbers.
		Assert.Contains ("Warning: PersistentDataHandler: profile.dat not found. Persistent data will be cleared.", log);
		Assert.Equal (PersistentDataHandler.AchievementData + "|" + PersistentDataHandler.AchievementData2 + "|" + PersistentDataHandler.AchievementData3, System.IO.File.ReadAllText (profile));

		// A single number is rejected.
		PersistentDataHandler.OnLoad ("7");
		Assert.Contains ("Warning: PersistentDataHandler: Error deserializing data: 7", log);
		// Each of the three stores is needed.
		PersistentDataHandler.OnLoad ("5|0");
		Assert.Contains ("Warning: PersistentDataHandler: Error deserializing data: 5|0", log);
	}

	[Fact]
	public void J_PuzzleFlagBits ()
	{
		KickStarter.CreateGameEngine ();
		// Globals 2 (holding 4), 3 and 71 hold the puzzle bits.
		KickStarter.variablesManager.vars.AddRange (new[] { new GVar (2) { val = 4 }, new GVar (3), new GVar (71) });
		// Solved? yes: on to the counter; no: mark it solved and stop.
		var check = ScriptableObject.CreateInstance<ActionIsPuzzleFlagSet> ();
		var set = ScriptableObject.CreateInstance<ActionSetPuzzleFlag> ();
		set.endAction = ResultAction.Stop;
		var solved = ScriptableObject.CreateInstance<Count> ();
		var list = new GameObject ("Puzzle").AddComponent<ActionList> ();
		list.actions.AddRange (new AC.Action[] { check, set, solved });
		// The first ending (true) jumps to the counter; the second (false) continues to the set
		// action.
		check.endings.Add (new ActionEnd (solved, list.actions));
		check.endings.Add (new ActionEnd { resultAction = ResultAction.Continue });

		// The first run turns 4 into 5, setting bit 0, and the set action stops the list before
		// the counter.
		list.Interact ();
		Assert.Equal (5, GlobalVariables.GetIntegerValue (2));
		Assert.Equal (0, solved.Runs);
		// The second run finds the flag set and runs the counter.
		list.Interact ();
		Assert.Equal (1, solved.Runs);
		Assert.True (PuzzleFlags.IsSolved ("Flag"));
	}

	[Fact]
	public void J_PuzzleFlagBits_LaterFlagsUseTheNextVariables ()
	{
		KickStarter.CreateGameEngine ();
		KickStarter.variablesManager.vars.AddRange (new[] { new GVar (2), new GVar (3), new GVar (71) });

		// Flag 33 sets bit 2 of variable 3 (4), and flags 62 and 64 set bits 0 and 2 of variable
		// 71 (5), so each variable holds 31 flags.
		PuzzleFlags.SetSolved (33);
		PuzzleFlags.SetSolved (62);
		PuzzleFlags.SetSolved (64);
		Assert.Equal (0, GlobalVariables.GetIntegerValue (2));
		Assert.Equal (4, GlobalVariables.GetIntegerValue (3));
		Assert.Equal (5, GlobalVariables.GetIntegerValue (71));
		Assert.True (PuzzleFlags.IsSolved (33));
		// Flag 2 in variable 2 and flag 63 (bit 1 of variable 71) are unset.
		Assert.False (PuzzleFlags.IsSolved (2));
		Assert.False (PuzzleFlags.IsSolved (63));
		// An unknown name throws with this message.
		Assert.Equal ("Puzzle X doesn't exist!", Assert.Throws<System.Exception> (() => PuzzleFlags.IsSolved ("X")).Message);
	}

	// The Pause menu with its two labels and the quit text on its canvas (its time variables on object 491822), opened from the given state with a save of the given age.
	static (MenuLabel quit, MenuLabel last, QuitConfirmText text) OpenPauseMenu (GameState before, System.TimeSpan age)
	{
		KickStarter.CreateGameEngine ();
		var quit = MakeElement<MenuLabel> ("QuitConfirmText");
		var last = MakeElement<MenuLabel> ("LastSaveTime");
		var menu = MakeMenu ("Pause", quit, last);
		// The Pause menu pauses the game while it is on.
		menu.pauseWhenEnabled = true;
		var time = new GameObject ("SaveTime").AddComponent<Variables> ();
		// ConstantID 491822 is the object the label's tokens refer to.
		time.gameObject.AddComponent<ConstantID> ().constantID = 491822;
		time.vars.Add (new GVar (0) { label = "HoursSinceSave", type = VariableType.Integer });
		time.vars.Add (new GVar (1) { label = "MinutesSinceSave", type = VariableType.Integer });
		var text = menu.canvas.gameObject.AddComponent<QuitConfirmText> ();
		text.TimeVariables = time;
		// The save age and game state are set before TurnOn, so the text chosen on opening sees
		// them.
		SavedAgo (age);
		KickStarter.stateHandler.gameState = before;
		menu.TurnOn (false);
		return (quit, last, text);
	}

	static void SavedAgo (System.TimeSpan age)
	{
		// The save list is replaced with one save dated now minus the age.
		KickStarter.saveSystem.foundSaveFiles.Clear ();
		KickStarter.saveSystem.foundSaveFiles.Add (new SaveFile (1, 0, "Save 1", "Save1", false, (Texture2D) null) { dateTime = System.DateTime.Now - age });
	}

	[Fact]
	public void J_QuitConfirm ()
	{
		// The save is 1:05:10 old. In the Normal state the save-and-quit text is shown and the
		// last save is hidden.
		var (quit, last, _) = OpenPauseMenu (GameState.Normal, new System.TimeSpan (1, 5, 10));
		Assert.Equal ("Are you sure you want to save and quit?", quit.uiText.text);
		Assert.False (last.IsVisible);

		var menu = PlayerMenus.GetMenuWithName ("Pause");
		// Reopened during a cutscene, the menu shows the cannot-save text and the time line, with
		// seconds dropped.
		menu.TurnOff (false);
		KickStarter.stateHandler.gameState = GameState.Cutscene;
		menu.TurnOn (false);
		Assert.Equal ("Are you sure?\nCannot save at this time — progress will be lost.", quit.uiText.text);
		Assert.True (last.IsVisible);
		Assert.Equal ("Last save 1 hour and 5 minutes ago.", last.uiText.text);
	}

	[Fact]
	public void J_QuitConfirm_WordsFollowTheCounts ()
	{
		// The menu is opened in DialogOptions with a zero age. The text component is returned so
		// TextUpdate can be called directly.
		var (quit, last, text) = OpenPauseMenu (GameState.DialogOptions, System.TimeSpan.Zero);
		// A count of 1 takes the singular, zero hours are left out, and zero minutes take the
		// plural. The values come from compvar tokens.
		var cases = new Dictionary<System.TimeSpan, string>
		{
			{ new System.TimeSpan (2, 1, 10), "Last save [compvar:491822:0] hours and [compvar:491822:1] minute ago." },
			{ new System.TimeSpan (3, 0, 10), "Last save [compvar:491822:0] hours and [compvar:491822:1] minutes ago." },
			{ new System.TimeSpan (1, 1, 10), "Last save [compvar:491822:0] hour and [compvar:491822:1] minute ago." },
			{ new System.TimeSpan (0, 1, 10), "Last save [compvar:491822:1] minute ago." },
			{ new System.TimeSpan (0, 0, 10), "Last save [compvar:491822:1] minutes ago." },
		};
		foreach (var pair in cases)
		{
			SavedAgo (pair.Key);
			text.TextUpdate ();
			Assert.Equal (pair.Value, last.label);
			Assert.True (last.IsVisible);
		}

		// A save a day old shows no time; with no save at all, neither.
		SavedAgo (new System.TimeSpan (1, 0, 0, 10));
		// A day-old save hides the time line.
		text.TextUpdate ();
		Assert.False (last.IsVisible);
		KickStarter.saveSystem.foundSaveFiles.Clear ();
		// The label is forced visible to show that the update hides it.
		last.IsVisible = true;
		text.TextUpdate ();
		Assert.False (last.IsVisible);
		// The quit text is still the cannot-save version.
		Assert.StartsWith ("Are you sure?\n", quit.label);
	}

	// A pane that breaks at the second crack; its BreakGlass runs the break sequence.
	class Pane
	{
		/// <summary>
		/// Pane groups the glass and the scripts and lists that hit and break it.
		/// </summary>
		public GlassHits Glass;
		public RunGlassHit Hit;
		public RunGlassBreak Break;
		public ActionList HitList, BreakList;
	}

	static Pane MakePane ()
	{
		KickStarter.CreateGameEngine ();
		// A main camera is needed for the shake.
		var camera = new GameObject ("MainCamera");
		camera.AddComponent<Camera> ();
		camera.AddComponent<MainCamera> ();
		var pane = new Pane ();
		var glassObject = new GameObject ("Glass");
		// The glass is inactive until it is set up.
		glassObject.SetActive (false);
		pane.Glass = glassObject.AddComponent<GlassHits> ();
		// Two hits break the pane.
		pane.Glass.NumberOfHitsToBreak = 2;
		pane.Glass.HitTemplate = new GameObject ("Crack");
		pane.Glass.Cracks = new GameObject ("Cracks").AddComponent<SpriteRenderer> ();
		pane.Glass.BorderMask = new GameObject ("Border").AddComponent<SpriteRenderer> ();
		// BreakGlass is a CallAL on the glass. Its scene list is set at the end of the setup.
		pane.Glass.BreakGlass = glassObject.AddComponent<CallAL> ();
		glassObject.AddComponent<ConstantID> ().constantID = 12;
		// The ConstantID and the remember component share id 12.
		glassObject.AddComponent<RememberGlassHits> ().constantID = 12;
		glassObject.SetActive (true);

		var eric = new GameObject ("Eric");
		// Eric stands at (1, 2), where the cracks land.
		eric.transform.position = new Vector3 (1f, 2f, 0f);
		pane.Hit = new GameObject ("Hit").AddComponent<RunGlassHit> ();
		pane.Hit.GlassHits = pane.Glass;
		pane.Hit.EricTransform = eric.transform;
		pane.Hit.HitParticles = new GameObject ("HitFX").AddComponent<ParticleSystemFrameRate> ();
		pane.Break = new GameObject ("Break").AddComponent<RunGlassBreak> ();
		pane.Break.GlassHits = pane.Glass;
		pane.Break.BreakTemplate = new GameObject ("BigCrack");
		pane.Break.GlassMinPosition = new GameObject ("Min").transform;
		// The break box runs from (0, 0) to (4, 3).
		pane.Break.GlassMaxPosition = new GameObject ("Max").transform;
		pane.Break.GlassMaxPosition.position = new Vector3 (4f, 3f, 0f);
		pane.HitList = WaitableList ("HitList", pane.Hit);
		pane.BreakList = WaitableList ("BreakList", pane.Break);
		pane.Glass.BreakGlass.SceneALToRun = pane.BreakList;
		return pane;
	}

	[Fact]
	public void J_Glass ()
	{
		var pane = MakePane ();
		// The target frame rate is 60.
		Application.targetFrameRate = 60;

		// The first hit records the position, places a crack child at z 10, and puts the particles
		// at Eric.
		pane.HitList.Interact ();
		Assert.Equal (new[] { new Vector2 (1f, 2f) }, pane.Glass.HitPositions);
		Assert.Equal (new Vector3 (1f, 2f, 10f), pane.Glass.transform.GetChild (0).position);
		Assert.Equal (new Vector3 (1f, 2f, 0f), pane.Hit.HitParticles.transform.position);
		// The hit list is not running once the call returns.
		Assert.False (KickStarter.actionListManager.IsListRunning (pane.HitList));
		// The camera shakes off its place.
		Engine.Frame ();
		Assert.NotEqual (Vector3.zero, KickStarter.mainCamera.transform.position);
		// After 15 frames the border is at 0.5, one hit of two.
		Engine.Frames (14);
		Assert.Equal (0.5f, pane.Glass.BorderMask.color.a, 3);
		Assert.False (KickStarter.actionListManager.IsListRunning (pane.BreakList));

		// The second crack breaks the pane: 30 random cracks inside the box, then all hidden.
		pane.HitList.Interact ();
		// The second hit starts the break list.
		Assert.True (KickStarter.actionListManager.IsListRunning (pane.BreakList));
		Engine.Frames (10);
		Assert.Equal (2, pane.Glass.HitPositions.Count);
		Assert.True (Engine.RunUntil (() => !KickStarter.actionListManager.IsListRunning (pane.BreakList), 120));
		// 2 + 30 = 32 positions and children.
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
		// One hit is recorded, then saved.
		pane.HitList.Interact ();
		var remember = pane.Glass.GetComponent<RememberGlassHits> ();
		string saved = remember.SaveData ();

		// After ClearHits and a frame, there are no children.
		pane.Glass.ClearHits ();
		Engine.Frame ();
		Assert.Equal (0, pane.Glass.transform.childCount);
		remember.LoadData (saved, true);
		Assert.Equal (new[] { new Vector2 (1f, 2f) }, pane.Glass.HitPositions);
		Assert.Equal (new Vector3 (1f, 2f, 10f), pane.Glass.transform.GetChild (0).position);
		// Loading sets the border at once: one crack of two.
		Assert.Equal (0.5f, pane.Glass.BorderMask.color.a);

		// With savePrevented set, the saved data restores no hits.
		remember.savePrevented = true;
		saved = remember.SaveData ();
		pane.Glass.ClearHits ();
		remember.LoadData (saved, true);
		Assert.Empty (pane.Glass.HitPositions);
	}

	[Fact]
	public void J_FootstepPool ()
	{
		// The pool prefab under Resources, and the footstep it copies.
		var template = new GameObject ("Footstep");
		// The template is inactive.
		template.SetActive (false);
		var footstep = template.AddComponent<PlayFootstepAnimation> ();
		footstep.SpriteRenderer = template.AddComponent<SpriteRenderer> ();
		footstep.SpriteAnim = template.AddComponent<SpriteAnim> ();
		var prefab = new GameObject ("FootstepAnimationsPool");
		prefab.AddComponent<FootstepAnimationsPool> ().ObjectTemplate = template;
		// The pool is registered as a resource, instantiated from it on first use, and found by
		// name.
		Engine.AddResource ("FootstepAnimationsPool", prefab);
		var feet = new GameObject ("Kathy").AddComponent<CharacterFootstepAnimations> ();
		feet.AnimationsData = ScriptableObject.CreateInstance<FootstepAnimationsData> ();
		// The clip lasts 0.5 s.
		feet.AnimationsData.Animations = new[] { Engine.Clip ("Step", 0.5f) };

		// Each footstep still playing takes a new element; a finished one is put away and used again.
		feet.PlayFootstep (new Vector3 (2f, 1f, 0f));
		feet.PlayFootstep (Vector3.zero);
		// The pool object is found by its name.
		Transform pool = GameObject.Find ("FootstepAnimationsPool").transform;
		Assert.Equal (2, pool.childCount);
		Transform first = pool.GetChild (0);
		// Each pool element is named "Element".
		Assert.Equal ("Element", first.name);
		Assert.Equal (new Vector3 (2f, 1f, 0f), first.position);
		Assert.Equal ("Step", first.GetComponent<SpriteAnim> ().CurrentClip.name);
		// Forty frames are about 0.67 s, past 0.5 s, so the first element has finished and is
		// hidden.
		Engine.Frames (40);
		Assert.False (first.gameObject.activeSelf);
		// A third play reuses the first element.
		feet.PlayFootstep (new Vector3 (5f, 0f, 0f));
		Assert.Equal (2, pool.childCount);
		Assert.True (first.gameObject.activeSelf);
		Assert.Equal (new Vector3 (5f, 0f, 0f), first.position);
	}
}
