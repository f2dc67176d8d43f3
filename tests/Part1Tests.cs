// Jobs of ../shared/jobs/part1.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AC;
using PowerTools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Xunit;

/// <summary>
/// Runs xunit facts against the game's components inside the simulated engine that EngineTest
/// supplies. Each test builds GameObjects and components by hand, moves time forward with
/// Engine.Frame, Engine.Frames or Engine.RunUntil at explicit frame lengths, and then asserts on
/// the state that results. Many tests first call KickStarter.CreateGameEngine so that the AC
/// managers and handlers exist, and later steps read or change them through KickStarter's static
/// members. Components are often added to an inactive object and the object is activated only after
/// their fields are set, so their enable callbacks see the configured values. Some tests also
/// change process-wide state, such as Time.timeScale, CultureInfo.CurrentCulture,
/// Application.platform, the screen size and the current language. MakeSprite, MakeMenu, MakeCall,
/// CaptureLog, AddInactive and NewMenu are used here but not defined in this class, so they come
/// from the base class; Count actions count their executions in Runs.
/// </summary>
public class Part1Tests : EngineTest
{
	/// <summary>
	/// MovementSpeedCurves picks a curve from a direction string and evaluates it at a normalised
	/// time.
	/// </summary>
	[Fact]
	public void J_SpeedCurves ()
	{
		var curves = ScriptableObject.CreateInstance<MovementSpeedCurves> ();
		curves.N = AnimationCurve.Linear (0f, 0f, 1f, 1f);
		curves.NE = AnimationCurve.Linear (0f, 2f, 1f, 4f);

		// UR uses the NE curve, which runs from 2 to 4, so evaluating it at 0.5 gives 3.
		Assert.Equal (3f, curves.GetSpeed (0.5f, "UR"), 3);
		// U uses the N curve, which runs from 0 to 1, so evaluating it at 0.5 gives 0.5.
		Assert.Equal (0.5f, curves.GetSpeed (0.5f, "U"), 3);
		// When the direction string matches no curve, the test expects a speed of exactly 1.
		Assert.Equal (1f, curves.GetSpeed (0.5f, "X"));
	}

	[Fact]
	public void J_UIAlign ()
	{
		var go = new GameObject ("Corner");
		var align = go.AddComponent<AutoAlignAspectWithPivot> ();
		align.align = AutoAlignAspectWithPivot.Align.AlignUpRight;
		align.Offset = new Vector2 (10f, 20f);
		// One frame lets the component apply its alignment to the RectTransform.
		Engine.Frame ();

		var rect = go.GetComponent<RectTransform> ();
		Assert.Equal (new Vector2 (1f, 1f), rect.pivot);
		Assert.Equal (new Vector2 (1f, 1f), rect.anchorMin);
		// Aligning up and right puts both the pivot and the anchors at the top-right corner and
		// subtracts the offset, so (10, 20) becomes (-10, -20) and the rect sits inside the
		// corner.
		Assert.Equal (new Vector2 (-10f, -20f), rect.anchoredPosition);

		align.align = AutoAlignAspectWithPivot.Align.AlignDownLeft;
		// Changing the alignment takes effect on the next frame, with no re-enable needed.
		Engine.Frame ();
		// Aligning down and left uses the offset as given, because positive values already point
		// inward from the bottom-left corner.
		Assert.Equal (new Vector2 (10f, 20f), rect.anchoredPosition);
	}

	[Fact]
	public void J_UIAlign_KeepsTheOffsetOfAwake ()
	{
		var go = new GameObject ("Corner", typeof (RectTransform));
		// This position exists before the component is added; the next position is set only after
		// it is added.
		go.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (7f, 3f);
		go.AddComponent<AutoAlignAspect> ();
		go.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (50f, 4f);
		Engine.Frame ();

		// The x of 7 comes from the position present when AutoAlignAspect was added, while the y
		// of 4 follows the later change, so only the horizontal offset seen at that moment is
		// kept.
		Assert.Equal (new Vector2 (7f, 4f), go.GetComponent<RectTransform> ().anchoredPosition);
	}

	[Fact]
	public void J_BehaviourSwitch ()
	{
		var target = new GameObject ("Target").AddComponent<AutoAlignAspectWithPivot> ();
		var host = new GameObject ("Switch");
		// The host stays inactive until both switches are configured, so EnableOnStart and the
		// behaviour references are already set when the switches start.
		host.SetActive (false);
		var one = host.AddComponent<BehaviourSwitch> ();
		one.Behaviour = target;
		var many = host.AddComponent<BehavioursSwitch> ();
		many.Behaviours.Add (target);
		many.EnableOnStart = true;
		// Activating the host with EnableOnStart set on the list switch turns the shared target on
		// and marks that switch as enabled.
		host.SetActive (true);

		Assert.True (target.enabled);
		Assert.True (many.IsEnabled);

		one.TurnOff ();
		Assert.False (target.enabled);
		// Turning off the single switch disables the shared target, yet the list switch still
		// reports IsEnabled. That flag follows the switch's own state, not the target's.
		Assert.True (many.IsEnabled);

		many.TurnOff ();
		// Turning the list switch off and then on again re-enables the target that the single
		// switch had disabled.
		many.TurnOn ();
		Assert.True (target.enabled);
	}

	[Fact]
	public void J_AnimCtrlSwitch ()
	{
		var body = new GameObject ("Body");
		var animator = body.AddComponent<Animator> ();
		var anim = body.AddComponent<SpriteAnim> ();
		var original = new RuntimeAnimatorController { name = "Walk" };
		var replacement = new RuntimeAnimatorController { name = "Swim" };
		animator.runtimeAnimatorController = original;
		var child = new GameObject ("Switch");
		child.transform.SetParent (body.transform);
		// The switcher's object stays inactive until RetrieveInParent and the replacement are set,
		// so its parent lookup finds the body's Animator.
		child.SetActive (false);
		var switcher = child.AddComponent<AnimControllerSwitcher> ();
		switcher.RetrieveInParent = true;
		switcher.controller = replacement;
		child.SetActive (true);

		switcher.SwitchController ();
		// Switching puts the replacement on the parent's Animator.
		Assert.Same (replacement, animator.runtimeAnimatorController);
		// SpriteAnim hands its default controller back when a clip stops.
		anim.Play (new AnimationClip { name = "Splash" });
		anim.Deactivate ();
		// After a clip plays and stops, the Animator still holds the replacement. The switch
		// therefore also changed the controller that SpriteAnim restores, not only the live one.
		Assert.Same (replacement, animator.runtimeAnimatorController);

		switcher.RevertToOriginalController ();
		// Reverting puts back the controller the Animator had before the switch.
		Assert.Same (original, animator.runtimeAnimatorController);
		anim.Play (new AnimationClip { name = "Splash" });
		anim.Deactivate ();
		// The original controller also survives a later play-and-stop cycle, so reverting reset
		// the controller SpriteAnim restores as well.
		Assert.Same (original, animator.runtimeAnimatorController);
	}

	// Three birds under the pool, each flying one way in 2 s.
	static List<ObjectMoveToPoint> AddBirds (Transform pool)
	{
		var children = new List<ObjectMoveToPoint> ();
		for (int i = 0; i < 3; i++)
		{
			var child = new GameObject ("Bird" + i);
			child.transform.SetParent (pool);
			var bird = child.AddComponent<ObjectMoveToPoint> ();
			// Start and end are both the pool's own transform, so the birds do not travel in
			// space; only their timing and animating state matter to the pool tests.
			bird.StartPoint = bird.EndPoint = pool;
			// Two seconds per flight is the basis of the frame counts in the pool tests: a quarter
			// of a flight is 0.5 s.
			bird.MoveTime = 2f;
			children.Add (bird);
		}
		return children;
	}

	[Fact]
	public void J_AnimPool ()
	{
		var pool = new GameObject ("Pool");
		List<ObjectMoveToPoint> children = AddBirds (pool.transform);
		var animator = pool.AddComponent<AnimatedObjectsPool> ();
		// Five is more than the three children available.
		animator.MaxNumberOfAnimating = 5;
		// Counts the children whose flight is currently running.
		int Running () => children.FindAll (c => c.IsAnimating).Count;

		Engine.Frame ();
		// The limit is cut back to the number of children, so five becomes 3.
		Assert.Equal (3, animator.MaxNumberOfAnimating);
		// Only one bird starts on the first frame; the others wait for the stagger rule.
		Assert.Equal (1, Running ());
		// The next starts once the least advanced running one has reached 0.25 (20 frames here).
		Engine.Frames (16, 0.025f);
		Assert.Equal (1, Running ());
		Engine.Frames (8, 0.025f);
		// By now about 25 frames of 0.025 s have passed, beyond the 20 frames the first bird needs
		// to reach a quarter of its flight, so the second bird has started.
		Assert.Equal (2, Running ());
		Engine.Frames (8, 0.025f);
		// The third bird waits for the second, which is now the least advanced running bird. The
		// second started around frame 20 and needs another 20 frames, so at about 33 frames only
		// two are running.
		Assert.Equal (2, Running ());
		Engine.Frames (16, 0.025f);
		// At about 49 frames the second bird has passed a quarter of its flight and the third has
		// started.
		Assert.Equal (3, Running ());

		animator.enabled = false;
		// Disabling the pool component deactivates every child object, not only the running ones.
		Assert.All (children, c => Assert.False (c.gameObject.activeSelf));
	}

	[Fact]
	public void J_AnimPool_PreWarmSpreadsTheStarts ()
	{
		var pool = new GameObject ("Pool");
		List<ObjectMoveToPoint> children = AddBirds (pool.transform);
		// The pool stays inactive until the prewarm settings and the event handler are in place.
		pool.SetActive (false);
		var animator = pool.AddComponent<AnimatedObjectsPool> ();
		// Only two of the three birds may run at once, so one is left over after prewarming.
		animator.MaxNumberOfAnimating = 2;
		animator.ShouldPreWarm = true;
		animator.PrewarmOffset = 0.1f;
		int prewarmed = 0;
		// Counts how many times the prewarm event fires; exactly one call is expected.
		animator.OnPrewarmed += () => prewarmed++;
		pool.SetActive (true);
		Engine.Frame ();

		// Two start part way through, 1/2 apart; the one left over is hidden.
		var running = children.FindAll (c => c.IsAnimating);
		Assert.Equal (2, running.Count);
		// Rounding to one decimal absorbs the progress made during the first frame. The two birds
		// sit at the 0.1 offset and half a flight further on.
		Assert.Equal (new[] { 0.1f, 0.6f }, running.ConvertAll (c => (float) Math.Round (c.ElapsedNormalized, 1)).OrderBy (e => e));
		// A bird that does not get a prewarm slot has its object deactivated rather than left
		// visible and idle.
		Assert.False (children.Find (c => !c.IsAnimating).gameObject.activeSelf);
		// The event fires once for the whole prewarm, not once per bird.
		Assert.Equal (1, prewarmed);
	}

	[Fact]
	public void J_SpriteMaskSync ()
	{
		var source = new GameObject ("Kathy").AddComponent<SpriteRenderer> ();
		source.sprite = MakeSprite ("Walk01");
		var sync = new GameObject ("Mask").AddComponent<AnimatedSpriteMask> ();
		sync.SpriteRenderer = source;
		// One frame lets the mask copy the renderer's sprite.
		Engine.Frame ();
		var mask = sync.GetComponent<SpriteMask> ();
		// The mask holds the same sprite instance as the source renderer.
		Assert.Same (source.sprite, mask.sprite);

		source.sprite = MakeSprite ("Walk02");
		// A sprite changed on the source reaches the mask on the next frame.
		Engine.Frame ();
		Assert.Equal ("Walk02", mask.sprite.name);
	}

	[Fact]
	public void J_AppendText ()
	{
		var go = new GameObject ("Log");
		var text = go.AddComponent<Text> ();
		var append = go.AddComponent<AppendText> ();

		append.Append ("a");
		// Appending adds the text directly, with no separator, so two appends of a give aa.
		append.Append ("a");
		Assert.Equal ("aa", text.text);
		// Clearing leaves the Text empty rather than null.
		append.Clear ();
		Assert.Equal ("", text.text);
	}

	[Fact]
	public void J_AimArrow ()
	{
		var go = new GameObject ("Arrow");
		var image = go.AddComponent<Image> ();
		var arrow = go.AddComponent<ArrowRotation> ();
		// Thirty-six sprites split the circle into slices of 10 degrees.
		for (int i = 0; i < 36; i++)
		{
			arrow.rotationSprites.Add (MakeSprite ("Arrow" + i));
		}

		// At 93 degrees the position is 9.3 slices, which rounds to sprite 9.
		arrow.SetRotation (93f);
		Assert.Equal ("Arrow9", image.sprite.name);
		// -93 degrees is 267 degrees once wrapped, or 26.7 slices, which rounds to sprite 27.
		arrow.SetRotation (-93f);
		Assert.Equal ("Arrow27", image.sprite.name);
		// -4 rounds up to the 36th slice, which wraps to the first sprite.
		arrow.SetRotation (-4f);
		Assert.Equal ("Arrow0", image.sprite.name);
	}

	[Fact]
	public void J_ButtonTextDisable ()
	{
		var go = new GameObject ("Button");
		var button = go.AddComponent<Button> ();
		var label = new GameObject ("Label");
		label.transform.SetParent (go.transform);
		var text = label.AddComponent<Text> ();
		text.color = Color.white;
		var disable = go.AddComponent<ButtonTextDisable> ();
		disable.DisabledColor = new Color (0.5f, 0.5f, 0.5f, 1f);
		// While the button is interactable the first frame leaves the label at its own colour.
		Engine.Frame ();
		Assert.Equal (Color.white, text.color);

		button.interactable = false;
		// A non-interactable button has its label recoloured on the next frame.
		Engine.Frame ();
		Assert.Equal (new Color (0.5f, 0.5f, 0.5f, 1f), text.color);

		button.interactable = true;
		Engine.Frame ();
		// Making the button interactable again restores white, the colour the label had before it
		// was greyed, so that colour must be kept somewhere.
		Assert.Equal (Color.white, text.color);
	}

	[Fact]
	public void J_ImageFader ()
	{
		KickStarter.CreateGameEngine ();
		var shard = new GameObject ("Shard");
		var image = shard.AddComponent<Image> ();
		var glow = new GameObject ("Glow").AddComponent<Image> ();
		glow.transform.SetParent (shard.transform);
		shard.SetActive (false);
		// The shard stays inactive until the image and affectChildren are set, so the fader sees
		// them when it is enabled.
		var fader = shard.AddComponent<ImageFader> ();
		fader.image = image;
		fader.affectChildren = true;
		shard.SetActive (true);
		// The fade runs on unscaled time, so a paused game still fades.
		Time.timeScale = 0f;

		fader.Fade (FadeType.fadeIn, 1f, waitUntilUnpaused: true);
		// Thirty frames of 1/60 s are half of the 1 s fade in, so the alpha should be near 0.5.
		Engine.Frames (30, 1f / 60f);
		Assert.True (fader.isFading);
		Assert.InRange (image.color.a, 0.4f, 0.6f);
		// With affectChildren set, the child Glow image carries the same alpha as the main image.
		Assert.Equal (image.color.a, glow.color.a);
		// About half a second of the fade remains, roughly 30 frames at the default step, so 40
		// frames leave some margin.
		Assert.True (Engine.RunUntil (() => !fader.isFading, 40));
		Assert.Equal (1f, image.color.a);
		Assert.Equal (1f, glow.color.a);

		// A zero duration fade is applied at once, without waiting for a frame.
		fader.Fade (FadeType.fadeOut, 0f);
		Assert.Equal (0f, image.color.a);
		Assert.Equal (0f, glow.color.a);

		// Unforced fades go on from a part-way alpha.
		fader.SetAlpha (0.5f);
		fader.Fade (FadeType.fadeIn, 1f, false);
		// An unforced fade starts from the current alpha of 0.5, so 0.1 s of a 1 s fade in gives
		// 0.6.
		Engine.Frame (0.1f);
		Assert.Equal (0.6f, image.color.a, 2);
		fader.Fade (FadeType.fadeOut, 1f, false);
		Engine.Frame (0.2f);
		// The fade out starts from 0.6, so 0.2 s of a 1 s fade out gives 0.4.
		Assert.Equal (0.4f, image.color.a, 2);
	}

	[Fact]
	public void J_InvStash ()
	{
		KickStarter.CreateGameEngine ();
		// The inventory manager knows three items, but the player holds only 3 and 7.
		KickStarter.inventoryManager.items.AddRange (new[] { new InvItem (3, "Key"), new InvItem (7, "Map"), new InvItem (9, "Coin") });
		KickStarter.runtimeInventory.Add (3);
		KickStarter.runtimeInventory.Add (7);
		var stash = new GameObject ("Stash").AddComponent<InventoryStash> ();
		stash.invData = new InventoryData ();

		// Stashing records the held item IDs in order and removes the items from the player.
		stash.StashInventory ();
		Assert.Equal (new[] { 3, 7 }, stash.invData.lInvIDs);
		Assert.Empty (KickStarter.runtimeInventory.localItems);

		// A second stash keeps the first; a save and load keep the record.
		KickStarter.runtimeInventory.Add (9);
		stash.StashInventory ();
		// A round trip through SaveData and LoadData keeps the stashed IDs.
		stash.LoadData (stash.SaveData ());
		Assert.Equal (new[] { 3, 7 }, stash.invData.lInvIDs);

		stash.RetrieveInventory ();
		// Retrieving gives back the stashed items in the order they were recorded.
		Assert.Equal (new[] { 3, 7 }, KickStarter.runtimeInventory.localItems.ConvertAll (i => i.id));
		// After retrieval the record is null, not an empty list.
		Assert.Null (stash.invData.lInvIDs);
	}

	[Fact]
	public void J_RememberEnabled ()
	{
		var door = new GameObject ("Door");
		door.SetActive (false);
		var remember = door.AddComponent<RememberEnabled> ();
		// The starting state is set while the object is inactive, so it is in place when the
		// component first runs.
		remember.startState = AC_OnOff.Off;
		door.SetActive (true);
		// Without AC's engine the hiding waits for its state handler.
		Engine.Frame ();
		Assert.True (door.activeSelf);
		KickStarter.CreateGameEngine ();
		// Once the AC engine exists, one frame is enough for the Off start state to hide the door.
		Engine.Frame ();
		Assert.False (door.activeSelf);

		string saved = remember.SaveData ();
		door.SetActive (true);
		// Loading data saved while the door was inactive deactivates it again, even though it was
		// just turned on.
		remember.LoadData (saved);
		Assert.False (door.activeSelf);

		door.SetActive (true);
		remember.savePrevented = true;
		// The door is active at this save, but savePrevented is set while saving.
		saved = remember.SaveData ();
		remember.savePrevented = false;
		door.SetActive (false);
		remember.LoadData (saved);
		// Loading the data saved while prevented does not turn the door back on: it stays
		// inactive.
		Assert.False (door.activeSelf);
	}

	[Fact]
	public void J_RememberText ()
	{
		KickStarter.CreateGameEngine ();
		var label = ScriptableObject.CreateInstance<MenuLabel> ();
		label.title = "Title";
		var button = MakeElement<MenuButton> ("Next");
		// The menu is built and turned on before the label's fields are changed, so the values
		// saved below are the changed ones.
		MakeMenu ("Journal", label, button).TurnOn (false);
		label.label = "Hi";
		// The line ID is saved and restored along with the text.
		label.lineID = 5;
		var red = new Color (1f, 0f, 0f, 1f);
		label.color = red;
		var go = new GameObject ("TitleText");
		var remember = go.AddComponent<RememberText> ();
		remember.MenuName = "Journal";
		remember.LabelName = "Title";
		// Saves the label's text, line ID and colour as they are now.
		string saved = remember.SaveData ();

		label.label = "Bye";
		label.lineID = 6;
		label.color = Color.white;
		// Loading restores the text, line ID and colour, and also writes the text into the label's
		// UI Text.
		remember.LoadData (saved);
		Assert.Equal ("Hi", label.label);
		Assert.Equal (5, label.lineID);
		Assert.Equal (red, label.color);
		Assert.Equal ("Hi", label.uiText.text);

		// A button's colour comes back on its text.
		button.TextColor = red;
		remember.LabelName = "Next";
		saved = remember.SaveData ();
		button.TextColor = Color.white;
		remember.LoadData (saved);
		Assert.Equal (red, button.uiText.color);
		// The saved colour goes to the button's text only; the button image keeps its white.
		Assert.Equal (Color.white, button.uiButton.image.color);

		var log = CaptureLog ();
		remember.LabelName = "Missing";
		remember.SaveData ();
		// A label name the menu does not have produces exactly one warning naming the remembering
		// object, and nothing else is logged.
		Assert.Equal (new[] { "Warning: Unable to save rememberable text for TitleText" }, log);
	}

	[Fact]
	public void J_RememberTint ()
	{
		var go = new GameObject ("Lamp");
		var renderer = go.AddComponent<SpriteRenderer> ();
		var tintMap = go.AddComponent<FollowTintMap> ();
		var remember = go.AddComponent<RememberTint> ();
		renderer.color = new Color (1f, 0.5f, 0.5f, 1f);
		// The tint is saved while FollowTintMap is still enabled.
		string saved = remember.SaveData ();

		renderer.color = Color.white;
		tintMap.enabled = false;
		// Loading restores the saved colour and turns FollowTintMap back on, although it had been
		// disabled after the save.
		remember.LoadData (saved);
		Assert.Equal (new Color (1f, 0.5f, 0.5f, 1f), renderer.color);
		Assert.True (tintMap.enabled);
	}

	[Fact]
	public void J_SaveVersion ()
	{
		Assert.True (new SaveVersion ("1.5").IsNewerThan (new SaveVersion ("1.4")));
		// A larger first part makes a version newer even when its second part is smaller: 2.0 is
		// newer than 1.9.
		Assert.True (new SaveVersion ("2.0").IsNewerThan (new SaveVersion ("1.9")));
		// Equal versions do not count as newer.
		Assert.False (new SaveVersion ("1.4").IsNewerThan (new SaveVersion ("1.4")));
		Assert.False (new SaveVersion ("1.9").IsNewerThan (new SaveVersion ("2.0")));
		// ToString gives the string the version was built from.
		Assert.Equal ("1.5", new SaveVersion ("1.5").ToString ());
		// A version with only one part cannot be parsed and throws.
		Assert.ThrowsAny<Exception> (() => new SaveVersion ("2"));

		KickStarter.CreateGameEngine ();
		var date = new DateTime (2024, 3, 9, 14, 30, 0);
		KickStarter.settingsManager.saveTimeDisplay = SaveTimeDisplay.CustomFormat;
		KickStarter.settingsManager.customSaveFormat = "yyyy";
		// The custom format string is applied to the date and wrapped in a leading space and
		// parentheses.
		Assert.Equal (" (2024)", SaveFileHandler_Common.GetTimeString (date));
		KickStarter.settingsManager.saveTimeDisplay = SaveTimeDisplay.TimeAndDate;
		// TimeAndDate joins the current culture's short date and short time inside the same
		// wrapping.
		Assert.Equal (" (" + date.ToShortDateString () + " " + date.ToShortTimeString () + ")", SaveFileHandler_Common.GetTimeString (date));
		KickStarter.settingsManager.saveTimeDisplay = SaveTimeDisplay.None;
		// With SaveTimeDisplay.None no time text is added at all.
		Assert.Equal ("", SaveFileHandler_Common.GetTimeString (date));
	}

	[Fact]
	public void J_RuntimeALCopy ()
	{
		KickStarter.CreateGameEngine ();
		var source = new GameObject ("Source").AddComponent<ActionList> ();
		var step = ScriptableObject.CreateInstance<Count> ();
		step.name = "Count";
		source.actions.Add (step);
		source.actionListType = ActionListType.RunInBackground;
		source.useParameters = true;
		// Parameter 4 holds the integer 8, which the copy must keep.
		source.parameters.Add (new ActionParameter (4) { parameterType = ParameterType.Integer, intValue = 8 });
		var copy = new GameObject ("Copy").AddComponent<SceneRuntimeActionList> ();

		copy.CopyFrom (source);
		Assert.False (copy.isSkippable);
		// The copy cannot be skipped and is marked as a duplicate copy.
		Assert.True (copy.isDuplicateCopy);
		Assert.Equal (8, copy.GetParameter (4).intValue);
		// Parameters are copied by value: the value matches, but the object is a new one.
		Assert.NotSame (source.parameters[0], copy.parameters[0]);
		var clone = Assert.IsType<Count> (copy.actions[0]);
		Assert.NotSame (step, clone);
		// Each action is cloned into a new instance of the same type, and the clone keeps the
		// name.
		Assert.Equal ("Count", clone.name);

		copy.Interact ();
		Assert.Equal (1, clone.Runs);
		// Running the copy runs only the cloned action; the source's action still has 0 runs,
		// which shows the clone is independent.
		Assert.Equal (0, step.Runs);
	}

	[Fact]
	public void J_SpeechPath ()
	{
		var manager = ScriptableObject.CreateInstance<SpeechManagerCustom> ();
		// The folder prefix ends in a slash; the expected path below adds no separator after it.
		manager.AutoSpeechFolder = "Speech/";

		// The owner's leading Char is dropped to give the character name, which is used both as a
		// subfolder and as the file name prefix before the line ID 12.
		Assert.Equal ("Speech/Kathy/Kathy12", manager.GetAutoAssetPathAndNameOverride (new SpeechLine { lineID = 12, owner = "CharKathy" }, ""));
		// A line with no owner gives an empty string.
		Assert.Equal ("", manager.GetAutoAssetPathAndNameOverride (new SpeechLine { lineID = 3 }, ""));
	}

	[Fact]
	public void J_VarPreset ()
	{
		var vars = new List<GVar> { new GVar (4) { val = 2 }, new GVar (5) { textVal = "rose" } };
		// The preset's ID is 2 when the IDs 0 and 1 are already taken.
		var preset = new VarPreset (vars, new[] { 0, 1 });
		Assert.Equal (2, preset.ID);
		// The preset holds a copy of variable 4's value, 2.
		Assert.Equal (2, preset.GetPresetValue (4).val);
		// A variable ID the preset does not know gives null.
		Assert.Null (preset.GetPresetValue (99));

		// Syncing drops values of removed variables and adds new ones.
		preset.UpdateCollection (new List<GVar> { vars[1], new GVar (6) { val = 9 } });
		// After syncing, the values follow the new list's order: 5 is kept and 6 is added, while 4
		// is gone.
		Assert.Equal (new[] { 5, 6 }, preset.presetValues.ConvertAll (v => v.id));
	}

	[Fact]
	public void J_VarConnection ()
	{
		KickStarter.CreateGameEngine ();
		KickStarter.variablesManager.vars.Add (new GVar (4) { label = "Day", val = 3 });
		var holder = new GameObject ("Computer");
		// The ConstantID 55 lets a Component connection find this object by ID.
		holder.AddComponent<ConstantID> ().constantID = 55;
		var variables = holder.AddComponent<Variables> ();
		variables.vars.Add (new GVar (1) { label = "Power", val = 1 });

		// A global connection to variable 4 resolves through the variables manager and sees its
		// value 3.
		Assert.Equal (3, new VariableConnection { location = VariableLocation.Global, variableID = 4 }.GetVariable ().val);
		var component = new VariableConnection { location = VariableLocation.Component, variableID = 1, componentVariablesID = 55 };
		Assert.Equal ("Power", component.GetVariable ().label);
		// After GetVariable has resolved the component, Copy carries the same Variables reference.
		Assert.Same (variables, component.Copy ().runtimeComponentVariables);
		var bad = new VariableConnection { location = (VariableLocation) 99 };
		// A location value outside the enum throws a plain Exception whose message includes the
		// raw number.
		Assert.Equal ("Unknown variable location: 99", Assert.Throws<Exception> (() => bad.GetVariable ()).Message);
	}

	[Fact]
	public void J_ComponentVars ()
	{
		KickStarter.CreateGameEngine ();
		var variables = new GameObject ("Computer").AddComponent<Variables> ();
		var power = new GVar (3) { label = "Power", type = VariableType.Integer, val = 1 };
		variables.vars.Add (power);
		// One frame lets the Variables component set itself up before any lookup.
		Engine.Frame ();

		Assert.Same (power, variables.GetVariable (3));
		Assert.Same (power, variables.GetVariable (3, VariableType.Integer));
		// Asking for ID 3 with the wrong type gives null, not the integer variable.
		Assert.Null (variables.GetVariable (3, VariableType.Boolean));
		// An ID that does not exist gives null.
		Assert.Null (variables.GetVariable (4));
		// The lookup by label returns the same instance as the lookup by ID.
		Assert.Same (power, variables.GetVariable ("Power"));
	}

	[Fact]
	public void J_WaitInAction ()
	{
		var wait = new WaitInAction (0.5f);
		Assert.Equal (0.5f, wait.Time);
		Assert.False (wait.PlayedWait);
		// Starting a wait marks it as played and as just finished on that call.
		wait.Start ();
		Assert.True (wait.PlayedWait);
		Assert.True (wait.JustFinished);
		// Complete clears JustFinished but keeps PlayedWait.
		wait.Complete ();
		Assert.True (wait.PlayedWait);
		Assert.False (wait.JustFinished);
		// Reset clears PlayedWait, so the wait can be played again.
		wait.Reset ();
		Assert.False (wait.PlayedWait);

		// A zero-length wait counts as played from the moment it is made.
		Assert.True (new WaitInAction (0f).PlayedWait);
	}

	[Fact]
	public void J_GetDirection ()
	{
		KickStarter.CreateGameEngine ();
		var kathy = new GameObject ("Kathy").AddComponent<NPC> ();
		// The second argument makes the character face left straight away, without a turn.
		kathy.SetLookDirection (Vector3.left, true);
		var get = ScriptableObject.CreateInstance<ActionGetDirection> ();
		// The action writes the direction into parameter 1, which must be a string parameter.
		get.directionParameterID = 1;
		get.character.Object = kathy;
		var list = new GameObject ("Facing").AddComponent<ActionList> ();
		list.actions.Add (get);
		list.useParameters = true;
		list.parameters.Add (new ActionParameter (1) { parameterType = ParameterType.String });

		list.Interact ();
		// Facing left gives the letter L.
		Assert.Equal ("L", list.GetParameter (1).stringValue);
		kathy.SetLookDirection (Vector3.up, true);
		list.Interact ();
		// Facing up, after the direction is changed immediately, gives U on the next run.
		Assert.Equal ("U", list.GetParameter (1).stringValue);
	}

	[Fact]
	public void J_ActionsTree ()
	{
		var a = ScriptableObject.CreateInstance<Count> ();
		var b = ScriptableObject.CreateInstance<ActionTodo> ();
		var c = ScriptableObject.CreateInstance<ActionDebug> ();
		var actions = new List<AC.Action> { a, b, c };
		// The last action ends by going back to the first one, which forms a cycle.
		c.endings.Add (new ActionEnd (a, actions));
		var log = CaptureLog ();

		var tree = ActionsTree.GenerateTree (actions);
		tree.PrintTree ();
		// Each level of depth adds two spaces of indent. When the cycle returns to action 0, the
		// print writes a RECURSING line instead of descending again, so the whole tree is logged
		// as one message.
		Assert.Equal ("Log: 0 - Count\n  1 - ActionTodo\n    2 - ActionDebug\n     RECURSING TO 0 - Count\n", log[0]);
		// Searching by type finds exactly one ActionDebug node, and it wraps c.
		Assert.Same (c, Assert.Single (tree.FindNodeChildren<ActionDebug> ()).Action);
		// FindNodeChild returns the single ActionTodo node, which wraps b.
		Assert.Same (b, tree.FindNodeChild<ActionTodo> ().Action);
	}

	[Fact]
	public void J_BootProgress ()
	{
		KickStarter.CreateGameEngine ();
		var computer = new GameObject ("Computer");
		// The computer stays inactive until the variables are in place and linked to
		// BootupProgress.
		computer.SetActive (false);
		var variables = computer.AddComponent<Variables> ();
		variables.vars.Add (new GVar (0) { label = "BootTimeElapsed", type = VariableType.Float });
		// These labels are the names BootupProgress reads and writes.
		variables.vars.Add (new GVar (1) { label = "IsLoadingDecryption", type = VariableType.Boolean });
		var boot = computer.AddComponent<BootupProgress> ();
		boot.ComputerVariables = variables;
		computer.SetActive (true);

		boot.StartBoot ();
		// Starting the boot sets the decryption flag immediately.
		Assert.True (variables.GetVariable ("IsLoadingDecryption").BooleanValue);
		Engine.Frames (10, 0.5f);
		// Ten frames of 0.5 s add up to 5 s of boot time.
		Assert.Equal (5f, variables.GetVariable ("BootTimeElapsed").FloatValue, 3);
		Engine.Frames (60, 0.5f);
		// Another 60 frames would bring the total to 35 s, but the value stops at exactly 30, so
		// elapsed time is capped at 30.
		Assert.Equal (30f, variables.GetVariable ("BootTimeElapsed").FloatValue);

		boot.EndBoot ();
		boot.Reset ();
		Engine.Frame ();
		// Ending and resetting the boot, followed by one frame, puts the elapsed time back to 0.
		Assert.Equal (0f, variables.GetVariable ("BootTimeElapsed").FloatValue);
	}

	[Fact]
	public void J_CallAL ()
	{
		KickStarter.CreateGameEngine ();
		var step = ScriptableObject.CreateInstance<Count> ();
		var asset = ScriptableObject.CreateInstance<ActionListAsset> ();
		asset.actions.Add (step);
		var scene = new GameObject ("SceneList").AddComponent<Cutscene> ();
		var sceneStep = ScriptableObject.CreateInstance<Count> ();
		scene.actions.Add (sceneStep);
		scene.useParameters = true;
		// Parameter 0 takes a GameObject; the enable variant below fills it.
		scene.parameters.Add (new ActionParameter (0) { parameterType = ParameterType.GameObject });

		var button = ScriptableObject.CreateInstance<MenuButton> ();
		button.title = "Open";
		button.isClickable = true;
		MakeMenu ("Desk", button).TurnOn (false);
		var click = new GameObject ("Drawer").AddComponent<CallALOnClick> ();
		click.ALToRun = asset;
		click.MenuName = "Desk";
		click.ElementName = "Open";
		// One frame lets CallALOnClick find the Desk menu's Open element.
		Engine.Frame ();
		button.ProcessClick (PlayerMenus.GetMenuWithName ("Desk"), 0, MouseState.SingleClick);
		// A click on the element runs the asset once.
		Assert.Equal (1, step.Runs);
		// IgnoreOnceFor names the clicking object. Of the two clicks that follow, the first is
		// swallowed and the second runs, so the total becomes 2.
		CallALOnClick.IgnoreOnceFor = "Drawer";
		button.ProcessClick (PlayerMenus.GetMenuWithName ("Desk"), 0, MouseState.SingleClick);
		button.ProcessClick (PlayerMenus.GetMenuWithName ("Desk"), 0, MouseState.SingleClick);
		Assert.Equal (2, step.Runs);

		var pass = new GameObject ("Note");
		pass.SetActive (false);
		pass.AddComponent<CallALOnEnablePassObj> ().SceneALToRun = scene;
		// Enabling an object with CallALOnEnablePassObj runs the scene list at once.
		pass.SetActive (true);
		Assert.Equal (1, sceneStep.Runs);
		// The enabled object itself is passed in parameter 0.
		Assert.Same (pass, scene.GetParameter (0).gameObject);

		var empty = new GameObject ("Empty").AddComponent<CallAL> ();
		// With neither an asset nor a scene list set, Call throws, and the message names the
		// object.
		Assert.Equal ("No AL or SceneAL set for CallAL Empty", Assert.Throws<Exception> (() => empty.Call ()).Message);
	}

	[Fact]
	public void J_CallAL_EndsTheAssetsRunningCopy ()
	{
		KickStarter.CreateGameEngine ();
		var asset = ScriptableObject.CreateInstance<ActionListAsset> ();
		var hold = ScriptableObject.CreateInstance<HoldFor> ();
		// Holding for 1 s keeps the first run going while the next call comes in.
		hold.Seconds = 1f;
		asset.actions.Add (hold);
		var call = new GameObject ("Bell").AddComponent<CallAL> ();
		call.ALToRun = asset;
		// Counts the running lists that belong to this asset.
		int Running () => KickStarter.actionListAssetManager.activeLists.FindAll (a => a.actionListAsset == asset && a.actionList.AreActionsRunning ()).Count;

		call.Call ();
		call.Call ();
		// A second call while the first run is still going leaves one running list, not two.
		Assert.Equal (1, Running ());
		asset.canRunMultipleInstances = true;
		call.Call ();
		// Once multiple instances are allowed, the new call runs alongside the old one.
		Assert.Equal (2, Running ());
	}

	[Fact]
	public void J_IdleNavCheck ()
	{
		KickStarter.CreateGameEngine ();
		var floor = new GameObject ("NavMesh");
		// The navigation mesh is a square from -5 to 5 on both axes.
		floor.AddComponent<PolygonCollider2D> ().points = new[] { new Vector2 (-5f, -5f), new Vector2 (5f, -5f), new Vector2 (5f, 5f), new Vector2 (-5f, 5f) };
		floor.AddComponent<NavigationMesh> ();
		var andrea = AddInactive<NPC> ("Andrea");
		// A scale of 2 doubles the check point's local offset in world space.
		andrea.transform.localScale = new Vector3 (2f, 2f, 1f);
		new GameObject ("Sprite").AddComponent<PowerTools.SpriteAnim> ().transform.SetParent (andrea.transform);
		var checks = new GameObject ("IdleChecks").transform;
		checks.SetParent (andrea.transform, false);
		// The check point is named L and there is no point for the right.
		var point = new GameObject ("L").transform;
		point.SetParent (checks, false);
		point.localPosition = new Vector3 (0.5f, 0f, 0f);
		andrea.IdleCollisionChecks = checks;
		andrea.gameObject.SetActive (true);
		var rest = ScriptableObject.CreateInstance<ActionStopCharAnim> ();
		// OnCreation runs before the fields are set, so its defaults do not overwrite them.
		rest.OnCreation ();
		rest.m_RunTimeChar = andrea;
		// m_bFaceDir turns the character toward m_CharDir as part of stopping.
		rest.m_bFaceDir = true;
		rest.m_CharDir = CharDirection.Left;
		var list = new GameObject ("Rest").AddComponent<Cutscene> ();
		list.actions.Add (rest);

		// Facing left, the point is one unit to the right (scaled by 2): past the edge at 5, so no idle.
		andrea.transform.position = new Vector3 (4.5f, 0f, 0f);
		// The check point sits at 4.5 + 0.5 × 2 = 5.5, outside the mesh, so the character does not
		// go idle.
		list.Interact ();
		Assert.False (andrea.GetAnimEngine ().IsIdle ());
		andrea.transform.position = new Vector3 (3.5f, 0f, 0f);
		// At 3.5 the check point sits at 4.5, inside the mesh, so idling is allowed.
		list.Interact ();
		Assert.True (andrea.GetAnimEngine ().IsIdle ());

		// Facing right there is no check point, so idling is allowed even at the edge.
		rest.m_CharDir = CharDirection.Right;
		andrea.transform.position = new Vector3 (4.5f, 0f, 0f);
		list.Interact ();
		Assert.True (andrea.GetAnimEngine ().IsIdle ());
	}

	[Fact]
	public void J_MenuElements ()
	{
		KickStarter.CreateGameEngine ();
		var panel = ScriptableObject.CreateInstance<MenuPanel> ();
		panel.title = "Drawer";
		// The panel names its children by the titles of other elements in the same menu.
		panel.children = new List<string> { "Pen", "Ink" };
		var pen = ScriptableObject.CreateInstance<MenuCustomSelectable> ();
		pen.title = "Pen";
		var ink = ScriptableObject.CreateInstance<MenuLabel> ();
		ink.title = "Ink";
		var menu = MakeMenu ("Desk", panel, pen, ink);
		menu.TurnOn (false);
		var penObject = pen.selectable.gameObject;
		// A selectable element offers its own selectable object for selection.
		Assert.Same (penObject, pen.GetObjectToSelect ());
		// A panel offers its panel object for selection.
		Assert.Same (panel.panel.gameObject, panel.GetObjectToSelect ());

		// Hiding a panel hides the elements it lists as well.
		panel.Hide (0f);
		Assert.False (panel.IsVisible);
		Assert.False (pen.IsVisible);
		Assert.False (ink.IsVisible);
		menu.TurnOn (false);
		// Turning the menu on again does not bring hidden children back; the pen's object stays
		// inactive.
		Assert.False (penObject.activeSelf);
		// A hidden element offers nothing to select.
		Assert.Null (pen.GetObjectToSelect ());

		panel.Show (0f);
		Assert.True (pen.IsVisible);
		// Showing the panel makes its children visible again.
		Assert.True (ink.IsVisible);

		var log = CaptureLog ();
		panel.children.Add ("Stamp");
		panel.Hide (0f);
		// An unknown child name logs an error while hiding, and the other children are still
		// handled.
		Assert.Contains ("Error: Panel child Stamp cannot be found!", log);
	}

	[Fact]
	public void J_Soundtrack ()
	{
		string folder = System.IO.Path.Combine (Application.streamingAssetsPath, "music");
		System.IO.Directory.CreateDirectory (folder);
		// Only Theme has a file in the music folder; Lost has none, so loading it fails.
		System.IO.File.WriteAllBytes (System.IO.Path.Combine (folder, "Theme.ogg"), new byte[16]);
		try
		{
			KickStarter.CreateGameEngine ();
			var prefab = new GameObject ("ChannelPrefab");
			prefab.AddComponent<AudioSource> ();
			prefab.AddComponent<Soundtrack> ();
			var log = CaptureLog ();
			// The engine stays inactive until the prefab, channel limit, bundle path and storages
			// are set.
			var engine = AddInactive<MusicEngine> ("Music");
			engine.ChannelPrefab = prefab;
			engine.ChannelLimit = 2;
			engine.BundlePath = "music";
			engine.MusicStorages.Add (new MusicStorage { ID = 5, audioClipName = "Theme" });
			engine.MusicStorages.Add (new MusicStorage { ID = 6, audioClipName = "Lost" });
			engine.gameObject.SetActive (true);
			Engine.Frame ();

			// StopAll with nothing playing returns 0.
			Assert.Equal (0f, engine.StopAll (1f));
			Assert.Equal ("Theme", engine.MusicStorages[0].audioClip.name);
			// The failed clip logs a warning and the engine goes on; the other clip still loads.
			Assert.Contains ("Warning: Failed loading clip'Lost'", log);
			// Playing music 5 on channel 1 returns the 2 s fade time that was passed in.
			Assert.Equal (2f, engine.Play (5, 1, true, false, 2f));
			// Channels are created as children named by their index, up to the limit of 2.
			Assert.Equal (new[] { "Channel0", "Channel1" }, new[] { engine.transform.GetChild (0).name, engine.transform.GetChild (1).name });
			Assert.True (engine.IsPlaying (5, 1));
			// Music 5 counts as playing only on the channel it was started on.
			Assert.False (engine.IsPlaying (5, 0));
			// Channel 2 is past the last valid index of a two-channel engine, so Play throws.
			Assert.StartsWith ("Requested channel index 2 is greater than", Assert.Throws<Exception> (() => engine.Play (5, 2, true, false, 0f)).Message);
		}
		finally
		{
			// The folder is removed even when an assertion fails, so later tests do not find the
			// stray file.
			System.IO.Directory.Delete (folder, true);
		}
	}

	[Fact]
	public void J_HookEnd ()
	{
		var andrea = new GameObject ("Andrea").AddComponent<NPC> ();
		// The NPC's scale of 0.8 is what the hook adjustment reacts to.
		andrea.transform.localScale = new Vector3 (0.8f, 0.8f, 1f);
		var hook = new GameObject ("Hook").transform;
		hook.localPosition = new Vector3 (2f, 1f, 0f);
		var adjust = new GameObject ("HookEnd").AddComponent<AdjustHookEndAccordingToScale> ();
		adjust.Andrea = andrea;
		adjust.Elements = new[] { hook };

		adjust.Adjust ();
		Assert.Equal (2f, hook.localPosition.x);
		// Only the height changes: 1 becomes 0.9 at scale 0.8, while x stays at 2.
		Assert.Equal (0.9f, hook.localPosition.y, 4);
	}

	[Fact]
	public void J_BikeShadow ()
	{
		var start = new GameObject ("Start").transform;
		var end = new GameObject ("End").transform;
		// The route runs 100 units along x.
		end.position = new Vector3 (100f, 0f, 0f);
		var animated = new GameObject ("Animated").AddComponent<SpriteRenderer> ();
		animated.color = new Color (1f, 1f, 1f, 0.8f);
		var still = new GameObject ("Static").AddComponent<SpriteRenderer> ();
		still.color = new Color (1f, 1f, 1f, 0.6f);
		var pole = new GameObject ("Pole").transform;
		pole.position = new Vector3 (25f, 0f, 0f);
		var hidden = new GameObject ("HiddenPole").transform;
		hidden.position = new Vector3 (50f, 0f, 0f);
		// The second pole is inactive, although it is listed first.
		hidden.gameObject.SetActive (false);
		var shadow = new GameObject ("BikeShadow").AddComponent<BikeShadowMovement> ();
		shadow.StartPoint = start;
		shadow.EndPoint = end;
		shadow.AnimatedShadow = animated;
		shadow.StaticShadow = still;
		shadow.LightPoles = new List<Transform> { hidden, pole };
		for (int i = 0; i < 5; i++)
		{
			shadow.ShadowSprites.Add (MakeSprite ("Shadow" + i));
		}
		// One frame updates both shadows from the lights.
		Engine.Frame ();

		Assert.Equal ("Shadow1", animated.sprite.name);
		Assert.Equal (0.4f, animated.color.a, 4);
		// Both alphas end at half their starting values: 0.8 becomes 0.4 and 0.6 becomes 0.3.
		Assert.Equal (0.3f, still.color.a, 4);

		// Out of range: nothing changes.
		pole.position = new Vector3 (120f, 0f, 0f);
		Engine.Frame ();
		Assert.Equal ("Shadow1", animated.sprite.name);
		// With the pole moved out of range, the sprite and alpha keep their last values instead of
		// being reset.
		Assert.Equal (0.4f, animated.color.a, 4);
	}

	/// <summary>
	/// Builds a LocalVariables object holding the given variables. Callers keep references to the
	/// GVar objects so they can change values or read them back directly.
	/// </summary>
	static LocalVariables MakeLocals (params GVar[] vars)
	{
		var locals = new GameObject ("LocalVariables").AddComponent<LocalVariables> ();
		locals.localVars.AddRange (vars);
		return locals;
	}

	[Fact]
	public void J_AndreaAttack ()
	{
		KickStarter.CreateGameEngine ();
		var attacking = new GVar (3) { label = "AndreaAttacking", type = VariableType.Boolean };
		var fight = new GVar (1) { label = "AndreaFightActive", type = VariableType.Boolean };
		// The labels are the names AndreaAttack reads.
		MakeLocals (fight, new GVar (2) { label = "AndreaHitByVent", type = VariableType.Boolean }, attacking);
		var player = new GameObject ("Kathy").AddComponent<Player> ();
		player.transform.position = new Vector3 (0.6f, 0f, 0f);
		var andrea = new GameObject ("Andrea");
		andrea.SetActive (false);
		var attack = andrea.AddComponent<AndreaAttack> ();
		// MakeCall returns the call to run together with the Count step that records each run.
		attack.Attack = MakeCall ("Attack", out Count step);
		andrea.SetActive (true);
		// The position is set after activation.
		andrea.transform.position = new Vector3 (0f, 0.3f, 0f);

		Engine.Frame ();
		// While the fight flag is off, no attack happens.
		Assert.Equal (0, step.Runs);
		fight.BooleanValue = true;
		// Heights count double: (0,0.6) against (0.6,0) is 0.85 away, within 1.
		Engine.Frame ();
		Assert.True (attacking.BooleanValue);
		Assert.Equal (1, step.Runs);
		Engine.Frame ();
		// The attack runs only once; a further frame in range does not start it again.
		Assert.Equal (1, step.Runs);

		attack.Reset ();
		andrea.transform.position = new Vector3 (0f, 0.5f, 0f);
		Engine.Frame ();
		// At y 0.5 the doubled height is 1.0, and the distance from (0.6, 0) is sqrt(0.36 + 1) ≈
		// 1.17, more than 1, so after Reset no attack begins.
		Assert.False (attacking.BooleanValue);
	}

	[Fact]
	public void J_AndreaCracks ()
	{
		KickStarter.CreateGameEngine ();
		var body = new GameObject ("AndreaBody").transform;
		// The parent's scale of 0.8 is expected to reach the flame shape's scale.
		body.localScale = new Vector3 (0.8f, 0.8f, 1f);
		var andrea = new GameObject ("Andrea").AddComponent<SpriteRenderer> ();
		andrea.transform.SetParent (body);
		andrea.sprite = MakeSprite ("AndreaWalk03");
		var flames = new GameObject ("Flames").AddComponent<ParticleSystem> ();
		// The flames start stopped and cleared, so any emission later comes from the cracks
		// component.
		flames.Stop (true, ParticleSystemStopBehavior.StopEmittingAndClear);
		var steam = new GameObject ("Steam").AddComponent<ParticleSystem> ();
		var overlay = new GameObject ("Cracks");
		overlay.SetActive (false);
		var cracks = overlay.AddComponent<AndreaCracks> ();
		cracks.CharacterSprite = andrea;
		cracks.CrackFlames = flames;
		cracks.CrackSteam = steam;
		// The crack sprites are found by name from the character's frame: the plain name for the
		// overlay and the Crop name for the flame shape.
		cracks.CrackSprites = new List<Sprite> { MakeSprite ("AndreaCracksWalk03"), MakeSprite ("AndreaCracksWalkCrop03") };
		overlay.SetActive (true);
		var renderer = overlay.GetComponent<SpriteRenderer> ();
		// The overlay should follow the character's horizontal flip.
		andrea.flipX = true;

		// Twenty frames give the overlay time to fade in fully.
		Engine.Frames (20);
		Assert.Equal ("AndreaCracksWalk03", renderer.sprite.name);
		Assert.True (renderer.flipX);
		Assert.True (flames.isEmitting);
		Assert.Equal ("AndreaCracksWalkCrop03", flames.shape.sprite.name);
		// The flame shape takes its x scale of 0.8 from the body's scale.
		Assert.Equal (0.8f, flames.shape.scale.x, 4);
		Assert.Equal (1f, overlay.GetComponent<SpriteFader> ().GetAlpha (), 3);

		andrea.sprite = MakeSprite ("AndreaIdle01");
		Engine.Frames (20);
		// A frame with no matching crack sprite clears the overlay sprite, stops the flames and
		// fades the overlay out.
		Assert.Null (renderer.sprite);
		Assert.False (flames.isEmitting);
		Assert.Equal (0f, overlay.GetComponent<SpriteFader> ().GetAlpha (), 3);
	}

	[Fact]
	public void J_QuizAnswer ()
	{
		KickStarter.CreateGameEngine ();
		var field = ScriptableObject.CreateInstance<MenuLabel> ();
		field.title = "Answer1";
		MakeMenu ("QuizForm", field).TurnOn (false);
		// The objective's current state label, Correct, decides which icon is shown.
		var objective = new ObjectiveInstance { Objective = new Objective { Title = "Quiz1" }, CurrentState = new ObjectiveState { Label = "Correct" } };
		KickStarter.runtimeObjectives.objectives.Add (objective);
		var background = new GameObject ("Background").AddComponent<Image> ();
		// This starting colour should come back when the answer is wrong.
		background.color = new Color (0.2f, 0.3f, 0.4f, 1f);
		var icon = new GameObject ("Icon").AddComponent<Image> ();
		var row = new GameObject ("Row");
		row.SetActive (false);
		var answer = row.AddComponent<AnswerState> ();
		answer.ObjectiveName = "Quiz1";
		answer.InputFieldName = "Answer1";
		answer.InputFieldBackground = background;
		answer.RandyAnswerIcon = icon;
		answer.UncheckedIcon = MakeSprite ("Unchecked");
		answer.WrongIcon = MakeSprite ("Wrong");
		answer.CorrectIcon = MakeSprite ("Correct");
		row.SetActive (true);
		Engine.Frame ();

		Assert.Same (answer.CorrectIcon, icon.sprite);
		Assert.False (field.IsVisible);
		// A correct answer hides the input field and makes the background fully transparent.
		Assert.Equal (0f, background.color.a);

		objective.CurrentState = new ObjectiveState { Label = "Wrong" };
		// The finish-loading event makes the row read the objective's state again.
		KickStarter.eventManager.Call_OnFinishLoading ();
		Assert.Same (answer.WrongIcon, icon.sprite);
		Assert.True (field.IsVisible);
		// A wrong answer shows the input field again and restores the background's original
		// colour.
		Assert.Equal (new Color (0.2f, 0.3f, 0.4f, 1f), background.color);

		KickStarter.runtimeObjectives.objectives.Clear ();
		row.SetActive (false);
		row.SetActive (true);
		// With no objective, re-enabling the row shows the unchecked icon, so the state is also
		// read when the row is enabled.
		Assert.Same (answer.UncheckedIcon, icon.sprite);
	}

	[Fact]
	public void J_BIOSOption ()
	{
		KickStarter.CreateGameEngine ();
		var list = new GameObject ("EditList").AddComponent<Cutscene> ();
		var step = ScriptableObject.CreateInstance<Count> ();
		list.actions.Add (step);
		var option = new GameObject ("BootOrder");
		option.SetActive (false);
		// The CallAL on the same object is what the edit option triggers.
		option.AddComponent<CallAL> ().SceneALToRun = list;
		var bios = option.AddComponent<BIOSCallALOnEditOption> ();
		option.SetActive (true);
		Engine.Frame ();

		bios.OnMove (new AxisEventData (EventSystem.current) { moveDir = MoveDirection.Up });
		bios.OnMove (new AxisEventData (EventSystem.current) { moveDir = MoveDirection.Down });
		// Moving up and moving down each run the list once.
		Assert.Equal (2, step.Runs);
		bios.OnMove (new AxisEventData (EventSystem.current) { moveDir = MoveDirection.Left });
		bios.OnPointerClick (new PointerEventData (EventSystem.current));
		// Moving left and clicking do not run the list.
		Assert.Equal (2, step.Runs);
	}

	[Fact]
	public void J_BikeWeather ()
	{
		KickStarter.CreateGameEngine ();
		var day = new GVar (0) { label = "g_Day", val = 5 };
		// Day 5 and rainy weather are expected to select the after-crash rain clip.
		var weather = new GVar (1) { label = "g_Weather", val = (int) Weather.Rainy };
		KickStarter.variablesManager.vars.AddRange (new[] { day, weather });
		var bike = new GameObject ("Bike");
		bike.SetActive (false);
		var anim = bike.AddComponent<SpriteAnim> ();
		var clips = new AnimationClip[6];
		for (int i = 0; i < 6; i++)
		{
			clips[i] = new AnimationClip { name = "Clip" + i };
		}
		var weatherAnim = bike.AddComponent<BikeWeatherAnimation> ();
		weatherAnim.RainyBeforeCrash = clips[0];
		weatherAnim.CloudyBeforeCrash = clips[1];
		weatherAnim.NightBeforeCrash = clips[2];
		weatherAnim.RainyAfterCrash = clips[3];
		weatherAnim.CloudyAfterCrash = clips[4];
		weatherAnim.NightAfterCrash = clips[5];
		bike.SetActive (true);

		KickStarter.eventManager.Call_OnStartScene ();
		// Starting the scene picks the clip for day 5 and rain: RainyAfterCrash.
		Assert.Same (clips[3], anim.DefaultAnim);

		// A clip already playing switches to the new default.
		anim.Play (clips[0]);
		// Variable IDs 0 and 1 are the day and the weather; day 4 is expected to count as before
		// the crash.
		GlobalVariables.SetIntegerValue (0, 4);
		GlobalVariables.SetIntegerValue (1, (int) Weather.Night);
		KickStarter.eventManager.Call_OnFinishLoading ();
		Assert.Same (clips[2], anim.DefaultAnim);
		// The clip already playing is replaced by the new default.
		Assert.Same (clips[2], anim.CurrentClip);
	}

	[Fact]
	public void J_HotspotButton ()
	{
		KickStarter.CreateGameEngine ();
		var use = new GameObject ("UseList").AddComponent<Interaction> ();
		var useStep = ScriptableObject.CreateInstance<Count> ();
		use.actions.Add (useStep);
		var give = new GameObject ("GiveList").AddComponent<Interaction> ();
		var giveStep = ScriptableObject.CreateInstance<Count> ();
		give.actions.Add (giveStep);
		var element = ScriptableObject.CreateInstance<MenuButton> ();
		element.title = "Drawer";
		element.isClickable = true;
		var menu = MakeMenu ("Desk", element);
		menu.TurnOn (false);
		var drawer = element.uiButton.gameObject;
		// The element's object is deactivated before its UI Button is destroyed, and the frame
		// that follows completes the destruction before CustomButton is added.
		drawer.SetActive (false);
		UnityEngine.Object.Destroy (element.uiButton);
		Engine.Frame ();
		drawer.AddComponent<CustomButton> ();
		var hotspot = drawer.AddComponent<Hotspot> ();
		hotspot.useButtons.Add (new AC.Button { interaction = use });
		// The inventory button answers only item 2.
		hotspot.invButtons.Add (new AC.Button { interaction = give, invID = 2 });
		// The inventory handler is given the menu's canvas.
		drawer.AddComponent<ButtonInvHandler> ().canvas = menu.canvas;
		drawer.SetActive (true);
		Engine.Frame ();

		element.ProcessClick (menu, 0, MouseState.SingleClick);
		Engine.Frame ();
		// A click with no item selected runs the use interaction.
		Assert.Equal (1, useStep.Runs);

		// With a controller and an item held, the item is used on it instead.
		KickStarter.inventoryManager.items.Add (new InvItem (2, "Key"));
		KickStarter.runtimeInventory.Add (2, selectAfter: true);
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		element.ProcessClick (menu, 0, MouseState.SingleClick);
		Engine.Frame ();
		Assert.Equal (1, useStep.Runs);
		// The held item's interaction runs instead, and the use interaction's count stays at 1.
		Assert.Equal (1, giveStep.Runs);
	}

	[Fact]
	public void J_Bystanders ()
	{
		KickStarter.CreateGameEngine ();
		var placed = new List<float> ();
		var people = new List<GameObject> ();
		var groups = new List<BystanderGroup> ();
		foreach (int size in new[] { 3, 2 })
		{
			var bystanders = new GameObject ("Bystanders");
			var placements = new GameObject ("Placements");
			for (int i = 0; i < size; i++)
			{
				var person = new GameObject ("Person");
				person.transform.SetParent (bystanders.transform);
				// Every person starts at height 2, which should not change.
				person.transform.position = new Vector3 (0f, 2f, 0f);
				people.Add (person);
				var spot = new GameObject ("Spot");
				spot.transform.SetParent (placements.transform);
				// Each spot's x is ten times the running count of people, so all five spots have
				// distinct x values from 10 to 50 at height 7.
				spot.transform.position = new Vector3 (10f * people.Count, 7f, 0f);
				placed.Add (spot.transform.position.x);
			}
			var groupObject = new GameObject ("Group");
			groupObject.SetActive (false);
			var group = groupObject.AddComponent<BystanderGroup> ();
			group.BystandersParent = bystanders;
			group.PlacementsParent = placements;
			groupObject.SetActive (true);
			groups.Add (group);
		}
		var random = new GameObject ("Randomizer").AddComponent<BystandersRandomization> ();
		random.BystanderGroups = groups;

		KickStarter.eventManager.Call_OnStartScene ();
		var shown = people.FindAll (p => p.activeSelf);
		// The number of bystanders shown is random; the test allows anywhere from 2 to 4 of the 5.
		Assert.InRange (shown.Count, 2, 4);
		// Each bystander shown is moved to the x of one of the spots.
		Assert.All (shown, p => Assert.Contains (p.transform.position.x, placed));
		// Only x is taken from the spot: the height stays 2, not the spot's 7.
		Assert.All (shown, p => Assert.Equal (2f, p.transform.position.y));
		// No two bystanders share a spot.
		Assert.Equal (shown.Count, new HashSet<float> (shown.ConvertAll (p => p.transform.position.x)).Count);
	}

	[Fact]
	public void J_Bystanders_FewPlacements ()
	{
		KickStarter.CreateGameEngine ();
		var people = new GameObject ("Bystanders");
		var spots = new GameObject ("Placements");
		new GameObject ("Spot").transform.SetParent (spots.transform);
		new GameObject ("Ann").transform.SetParent (people.transform);
		new GameObject ("Bob").transform.SetParent (people.transform);
		var group = AddInactive<BystanderGroup> ("Group");
		group.BystandersParent = people;
		group.PlacementsParent = spots;
		group.gameObject.SetActive (true);
		var random = new GameObject ("Randomizer").AddComponent<BystandersRandomization> ();
		// The group has one placement, but three bystanders are asked for.
		random.MinBystanders = 3;
		random.BystanderGroups.Add (group);

		// One placement: one bystander is shown, though three are asked for.
		KickStarter.eventManager.Call_OnStartScene ();
		Assert.Single (people.GetChildren ().FindAll (p => p.activeSelf));
		// With no free placement left, ShowBystander reports false.
		Assert.False (group.ShowBystander ());
	}

	[Fact]
	public void J_AnimEvents ()
	{
		KickStarter.CreateGameEngine ();
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		// The listener supplies the controller axes that Engine.SetActionAxis drives below.
		new GameObject ("Input").AddComponent<RewiredInputListener> ();
		var kathy = new GameObject ("Kathy").AddComponent<Player> ();
		var sfx = new GameObject ("SFX");
		sfx.transform.SetParent (kathy.transform);
		var sound = sfx.AddComponent<Sound> ();
		var body = new GameObject ("Body");
		body.transform.SetParent (kathy.transform);
		body.SetActive (false);
		body.AddComponent<SpriteRenderer> ();
		var anim = body.AddComponent<SpriteAnim> ();
		var events = body.AddComponent<AnimEvents> ();
		body.SetActive (true);
		// The Animator is read back from the body; it was not added by the test.
		var animator = body.GetComponent<Animator> ();
		anim.Play (new AnimationClip { name = "Idle" });

		events.RandomDelay ("0.5-1.5");
		// A random delay pauses the animator at once by setting its speed to 0.
		Assert.Equal (0f, animator.speed);
		Engine.Frames (16, 0.025f);
		// Sixteen frames of 0.025 s add up to 0.4 s, below the 0.5 s minimum, so the animator is
		// still paused.
		Assert.Equal (0f, animator.speed);
		Engine.Frames (50, 0.025f);
		// After 1.65 s in total, past the 1.5 s maximum, the speed is back at 1.
		Assert.Equal (1f, animator.speed);

		var log = CaptureLog ();
		events.RandomDelay ("abc");
		// A range that cannot be parsed logs one error and does not pause.
		Assert.Equal (new[] { "Error: RandomDelay unreadable: abc" }, log);
		// No pauses for the player during a cutscene.
		KickStarter.eventManager.Call_OnEnterGameState (GameState.Cutscene);
		events.RandomDelay ("0.5-1.5");
		Assert.Equal (1f, animator.speed);
		// Nor while walking with a controller; they come back once the stick is let go.
		KickStarter.eventManager.Call_OnEnterGameState (GameState.Normal);
		Engine.SetActionAxis ("Horizontal", 1f);
		Engine.Frame ();
		// A horizontal axis value of 1 moves the player to the right within one frame.
		Assert.True (kathy.transform.position.x > 0f);
		events.RandomDelay ("0.5-1.5");
		Assert.Equal (1f, animator.speed);
		Engine.SetActionAxis ("Horizontal", 0f);
		Engine.Frame ();
		events.RandomDelay ("0.5-1.5");
		// Once the stick is released and a frame has passed, a random delay pauses the animator
		// again.
		Assert.Equal (0f, animator.speed);

		// Volume 0 means full volume, times the clip's entry in the volume table.
		var zippo = AudioClip.Create ("aZippo_lighter", 4410, 1, 44100, false);
		events.PlaySound (new AnimationEvent { objectReferenceParameter = zippo });
		// A volume of 0 is treated as 1, times this clip's table entry of 0.3.
		Assert.Equal (0.3f, sound.relativeVolume, 4);
		Assert.Same (zippo, sfx.GetComponent<AudioSource> ().clip);
		// The clip is played on the Sound's AudioSource under the player.
		Assert.True (sfx.GetComponent<AudioSource> ().isPlaying);
		events.PlaySound (new AnimationEvent { objectReferenceParameter = zippo, floatParameter = 2f });
		// A volume of 2 doubles the entry: 2 × 0.3 = 0.6.
		Assert.Equal (0.6f, sound.relativeVolume, 4);
	}

	[Fact]
	public void J_Altar ()
	{
		KickStarter.CreateGameEngine ();
		// LoadPart writes the part number into this local variable.
		MakeLocals (new GVar (1) { label = "AltarPart", val = 0 });
		var setup = new GameObject ("Setup1").AddComponent<AltarSetup> ();
		setup.SlotsParent = new GameObject ("Slots").transform;
		setup.Background = MakeSprite ("AltarBack1");
		for (int i = 0; i < 3; i++)
		{
			var slot = new GameObject ("Slot" + i).transform;
			slot.SetParent (setup.SlotsParent);
			// Slots sit 10 apart along x, and each has a rest point 1 unit up where a piece ends.
			slot.localPosition = new Vector3 (10f * i, 0f, 0f);
			var rest = new GameObject ("Rest").transform;
			rest.SetParent (slot);
			rest.localPosition = new Vector3 (0f, 1f, 0f);
		}
		// Three pieces belong to part 1 and one to part 2; the names carry the part number.
		var names = new[] { "Piece_P1_A", "Piece_P1_B", "Piece_P1_C", "Piece_P2_A" };
		var elements = new List<MenuElement> ();
		foreach (string title in new[] { "Inspect", "ReturnArea" }.Concat (names))
		{
			var button = ScriptableObject.CreateInstance<MenuButton> ();
			button.title = title;
			button.isClickable = true;
			elements.Add (button);
		}
		var slots = ScriptableObject.CreateInstance<MenuSlotCollection> ();
		slots.title = "Slots";
		slots.isClickable = true;
		// The collection has four buttons, one more than the setup's three slots.
		slots.numSlots = 4;
		slots.uiSlots = new UISlot[4];
		for (int i = 0; i < 4; i++)
		{
			slots.uiSlots[i] = new UISlot { uiButton = new GameObject ("SlotButton" + i, typeof (RectTransform)).AddComponent<Button> () };
		}
		elements.Add (slots);
		var menu = MakeMenu ("OtherworldAltar", elements.ToArray ());
		// Builds the Unity UI for the menu so the buttons' objects exist before pieces are
		// attached to them.
		menu.LoadUnityUI ();
		var pieces = new List<AltarPiece> ();
		for (int i = 0; i < names.Length; i++)
		{
			var pieceObject = ((MenuButton) menu.GetElementWithName (names[i])).uiButton.gameObject;
			pieceObject.SetActive (false);
			// The start heights are -5 minus the index: A at -5, B at -6 and C at -7. A piece sent
			// back should land at its own start height.
			pieceObject.transform.localPosition = new Vector3 (0f, -5f - i, 0f);
			// Constant IDs 100 to 103 are what the saved SlotPieces list records.
			pieceObject.AddComponent<ConstantID> ().constantID = 100 + i;
			var fader = pieceObject.AddComponent<ImageFader> ();
			fader.image = pieceObject.AddComponent<Image> ();
			var piece = pieceObject.AddComponent<AltarPiece> ();
			piece.Selection = fader;
			pieces.Add (piece);
			pieceObject.SetActive (true);
		}
		menu.TurnOn (false);
		var altarObject = new GameObject ("Altar");
		altarObject.SetActive (false);
		var altar = altarObject.AddComponent<AltarPieceManager> ();
		altar.Setups = new[] { setup };
		altar.Background = new GameObject ("Background").AddComponent<Image> ();
		altar.ReturnArea = new GameObject ("Return").AddComponent<Image> ();
		altar.SlotClickedAL = MakeCall ("SlotClicked", out Count slotClicked);
		altar.MovedAL = MakeCall ("Moved", out Count moved);
		// The altar is activated only after its setups, images and action lists are in place.
		altarObject.SetActive (true);
		Engine.Frame ();

		altar.LoadPart (1);
		Assert.Equal (1, LocalVariables.GetIntegerValue ("AltarPart"));
		Assert.Equal ("AltarBack1", altar.Background.sprite.name);
		// The fourth slot button has no matching slot in the setup and is hidden.
		Assert.False (slots.uiSlots[3].uiButton.gameObject.activeSelf);
		// A part 2 piece is hidden while part 1 is loaded.
		Assert.False (menu.GetElementWithName ("Piece_P2_A").IsVisible);
		MenuElement Element (string title) => menu.GetElementWithName (title);
		void Click (string title, int slot = 0) => Element (title).ProcessClick (menu, slot, MouseState.SingleClick);

		Click ("Piece_P1_A");
		// Selecting a piece fades in its selection image and shows the Inspect element.
		Assert.Equal (1f, pieces[0].Selection.GetAlpha ());
		Assert.True (Element ("Inspect").IsVisible);
		Click ("Slots", 0);
		Assert.Equal (1, moved.Runs);
		// A piece placed in slot 0 moves to that slot's rest point.
		Assert.Equal (new Vector3 (0f, 1f, 0f), pieces[0].transform.localPosition);
		// Placing the piece also runs the Moved list and clears the selection.
		Assert.Equal (0f, pieces[0].Selection.GetAlpha ());
		// The saved order lists the piece in slot 0 by constant ID and -1 for each empty slot.
		Assert.Contains ("\"SlotPieces\":[100,-1,-1]", altar.SaveData ().Replace (" ", ""));

		Click ("Slots", 1);
		Assert.Equal (1, slotClicked.Runs);
		// Clicking an empty slot with no piece selected runs the slot-clicked list and passes the
		// slot index 1 as parameter 0.
		Assert.Equal (1, ((ActionList) altar.SlotClickedAL.SceneALToRun).GetParameter (0).intValue);

		// C into slot 1, then B swapped in for it: B goes to the slot and C back to its start.
		Click ("Piece_P1_C");
		Click ("Slots", 1);
		// A, C and nothing is not the right order.
		Assert.False (altar.ArePiecesInCorrectOrder ());
		Click ("Piece_P1_C");
		Click ("Piece_P1_B");
		Assert.Equal (new Vector3 (10f, 1f, 0f), pieces[1].transform.localPosition);
		// Selecting B while C is selected swaps them: B lands on slot 1 at (10, 1, 0) and C goes
		// back to its start at y -7.
		Assert.Equal (new Vector3 (0f, -7f, 0f), pieces[2].transform.localPosition);
		Click ("Piece_P1_C");
		Click ("Slots", 2);
		// A, B and C in slots 0, 1 and 2 is the correct order.
		Assert.True (altar.ArePiecesInCorrectOrder ());

		// A save puts the pieces back in their slots when the part loads again.
		string saved = altar.SaveData ();
		altar.Reset ();
		// Reset empties the slots, so the order no longer holds.
		Assert.False (altar.ArePiecesInCorrectOrder ());
		altar.LoadData (saved, true);
		// LoadData keeps the saved order, and LoadPart then places the pieces; loading alone is
		// not followed by a check.
		altar.LoadPart (1);
		Assert.True (altar.ArePiecesInCorrectOrder ());
		// C is back in slot 2, at (20, 1, 0).
		Assert.Equal (new Vector3 (20f, 1f, 0f), pieces[2].transform.localPosition);
	}

	[Fact]
	public void J_ProceduralMotion ()
	{
		var chest = new GameObject ("Chest").transform;
		chest.localPosition = new Vector3 (3f, 1f, 0f);
		var bob = chest.gameObject.AddComponent<BreathingBob> ();
		bob.Amplitude = 0.2f;
		bob.Frequency = 1f;
		var lamp = new GameObject ("Lamp").transform;
		lamp.localPosition = new Vector3 (5f, 5f, 0f);
		var shake = lamp.gameObject.AddComponent<AnimateShaking> ();
		shake.Strength = 2f;
		// Off the whole numbers, where the noise is always 0.
		shake.Frequency = 0.37f;
		// FrameLockedTime makes the shake change only at fixed steps instead of every frame.
		shake.FrameLockedTime = true;

		// This frame length brings Time.time to exactly 0.25 s.
		Engine.Frame (0.25f - Time.time);
		// A quarter of a 1 Hz breath: the top of the bob.
		Assert.Equal (new Vector3 (3f, 1.2f, 0f), chest.localPosition);

		// The shake stays within 0.1 x Strength and moves only at 10 steps a second.
		var seen = new HashSet<Vector3> ();
		for (int i = 0; i < 25; i++)
		{
			Engine.Frame (0.02f);
			// Staying within 4.8 to 5.2 means at most 0.2 from the rest position of 5, that is 0.1
			// × Strength 2.
			Assert.InRange (lamp.localPosition.x, 4.8f, 5.2f);
			Assert.InRange (lamp.localPosition.y, 4.8f, 5.2f);
			seen.Add (lamp.localPosition);
		}
		// Twenty-five frames of 0.02 s are 0.5 s, about five steps at 10 a second. The range
		// allows for where the step boundaries fall.
		Assert.InRange (seen.Count, 4, 6);
		shake.Stop ();
		Vector3 stopped = lamp.localPosition;
		Engine.Frames (10, 0.05f);
		// After Stop, further frames leave the lamp where it stopped.
		Assert.Equal (stopped, lamp.localPosition);
	}

	[Fact]
	public void J_ProceduralMotion_SwayAndBirdNoise ()
	{
		var boatObject = new GameObject ("Boat");
		boatObject.transform.position = new Vector3 (0f, 2f, 0f);
		var boat = boatObject.AddComponent<VehicleSway> ();
		boat.Strength = 3f;
		var bird = new GameObject ("Bird");
		bird.transform.localPosition = new Vector3 (1f, 1f, 0f);
		bird.AddComponent<SpriteRenderer> ();
		bird.AddComponent<BirdPositionNoise> ().Strength = 0.5f;

		var boatSeen = new HashSet<float> ();
		for (int i = 0; i < 50; i++)
		{
			Engine.Frame (0.02f);
			// The sway never changes height.
			Assert.Equal (2f, boat.transform.position.y);
			// The sway stays within ±Strength on x.
			Assert.InRange (boat.transform.position.x, -3f, 3f);
			boatSeen.Add (boat.transform.position.x);
			Assert.InRange (bird.transform.localPosition.x, 0.5f, 1.5f);
			// The bird's noise stays within ±0.5, its Strength, around its start position.
			Assert.InRange (bird.transform.localPosition.y, 0.5f, 1.5f);
		}
		// Ten steps a second over one second.
		Assert.InRange (boatSeen.Count, 9, 11);
		// After a second of frames, the bird is no longer at its start position.
		Assert.NotEqual (new Vector3 (1f, 1f, 0f), bird.transform.localPosition);
	}

	[Fact]
	public void J_RectSlide ()
	{
		var panel = new GameObject ("Panel", typeof (RectTransform)).GetComponent<RectTransform> ();
		var end = new GameObject ("End", typeof (RectTransform)).GetComponent<RectTransform> ();
		end.anchoredPosition = new Vector2 (100f, 0f);
		var host = new GameObject ("Slide");
		// The host stays inactive until the target and end position are set.
		host.SetActive (false);
		var slide = host.AddComponent<AnimatedRectTransformMove> ();
		slide.TargetTransform = panel;
		slide.EndPosition = end;
		host.SetActive (true);

		slide.MoveOut (1f);
		// At a quarter of the 1 s move, smoothstep(0.25) is 0.15625, and smoothstep of that is
		// about 0.065613. Times the 100 units of travel, this gives 6.5613.
		Engine.Frame (0.25f);
		// DoubleSmoothStep01 (0.25) = smoothstep (smoothstep (0.25)).
		Assert.Equal (6.5613f, panel.anchoredPosition.x, 2);
		Engine.Frame (0.25f);
		// At the half-way point the double smoothstep is exactly 0.5, giving 50.
		Assert.Equal (50f, panel.anchoredPosition.x, 2);
		Engine.Frames (3, 0.25f);
		// Frames past the end of the move clamp the panel at the end position.
		Assert.Equal (new Vector2 (100f, 0f), panel.anchoredPosition);

		// From half way back, the move in takes the remaining half.
		panel.anchoredPosition = new Vector2 (50f, 0f);
		slide.MoveIn ();
		// The 0.6 s of frames covers the half second that is left.
		Engine.Frames (3, 0.2f);
		Assert.Equal (Vector2.zero, panel.anchoredPosition);

		host.SetActive (false);
		// With the host inactive, each move jumps straight to its end position without animating.
		slide.MoveOutInstant ();
		slide.MoveIn ();
		Assert.Equal (Vector2.zero, panel.anchoredPosition);
		slide.MoveOut (1f);
		Assert.Equal (new Vector2 (100f, 0f), panel.anchoredPosition);
	}

	[Fact]
	public void J_AnimatorFPS ()
	{
		var sprite = new GameObject ("Sprite");
		sprite.SetActive (false);
		var animator = sprite.AddComponent<Animator> ();
		// A one-second looping clip, so normalizedTime can be read as seconds.
		animator.runtimeAnimatorController = Engine.AnimatorController ("Flag", Engine.Clip ("Wave", 1f, true));
		sprite.AddComponent<SpriteRenderer> ();
		var rate = sprite.AddComponent<AnimatorFrameRate> ();
		rate.SetShaderTime = true;
		sprite.SetActive (true);
		// The component disables the animator so it can step the animation itself.
		Assert.False (animator.enabled);

		Engine.Frames (5, 0.05f);
		// 0.25 s at 10 frames a second: two steps of 0.1.
		Assert.Equal (0.2f, animator.GetCurrentAnimatorStateInfo (0).normalizedTime, 3);
		// The shader's _ExternalTime is given the same stepped time.
		Assert.Equal (0.2f, sprite.GetComponent<SpriteRenderer> ().material.GetFloat ("_ExternalTime"), 3);
		Engine.Frame (0.04f);
		// At 0.29 s the animation has not reached the next 0.1 step.
		Assert.Equal (0.2f, animator.GetCurrentAnimatorStateInfo (0).normalizedTime, 3);
		Engine.Frame (0.02f);
		// At 0.31 s the third step has come, so the time reads 0.3.
		Assert.Equal (0.3f, animator.GetCurrentAnimatorStateInfo (0).normalizedTime, 3);
	}

	[Fact]
	public void J_AndreaVent ()
	{
		KickStarter.CreateGameEngine ();
		var turning = new GVar (1) { label = "IsKathyTurningValve", type = VariableType.Boolean };
		MakeLocals (turning, new GVar (2) { label = "AndreaHit", type = VariableType.Boolean }, new GVar (3) { label = "AndreaAttacking", type = VariableType.Boolean });
		// Builds a vent with a pre-steam particle system and a trigger, inactive until both are
		// attached.
		Vent MakeVent (string name)
		{
			var ventObject = new GameObject (name);
			ventObject.SetActive (false);
			var vent = ventObject.AddComponent<Vent> ();
			vent.PreSteam = new GameObject (name + "Steam").AddComponent<ParticleSystem> ();
			ventObject.AddComponent<AC_Trigger> ();
			ventObject.SetActive (true);
			return vent;
		}
		var vent1 = MakeVent ("Vent1");
		var vent2 = MakeVent ("Vent2");
		var andrea = new GameObject ("Andrea");
		andrea.SetActive (false);
		andrea.AddComponent<NPC> ();
		var stunnable = andrea.AddComponent<StunnableCharacter> ();
		stunnable.IsBeingHitVariableName = "AndreaHit";
		stunnable.IsAndreaAttackingVariableName = "AndreaAttacking";
		// The minimum stun time of 1 s sets when the venting stops on its own.
		stunnable.MinimumStunTime = 1f;
		var delay = andrea.AddComponent<AndreaVentDelay> ();
		andrea.SetActive (true);
		// Reports the character entering vent 1's trigger.
		KickStarter.eventManager.Call_OnRunTrigger (vent1.GetComponent<AC_Trigger> (), andrea);
		Engine.Frame ();

		// On the vent, before the minimum stun time: it keeps venting.
		Assert.True (delay.ShouldContinueVenting (vent1));
		// The character is not on vent 2, so that vent does not keep venting.
		Assert.False (delay.ShouldContinueVenting (vent2));
		Engine.Frames (20, 0.1f);
		// Twenty frames of 0.1 s are 2 s, past the 1 s minimum.
		Assert.False (delay.ShouldContinueVenting (vent1));
		// After it, only while Kathy turns the valve.
		turning.BooleanValue = true;
		Assert.True (delay.ShouldContinueVenting (vent1));
	}

	[Fact]
	public void J_AspectOffset ()
	{
		KickStarter.CreateGameEngine ();
		var render = new GameObject ("CamRender").AddComponent<Camera> ();
		// Both cameras render into 480 × 270 textures.
		render.targetTexture = new RenderTexture (480, 270, 0);
		var scroll = new GameObject ("CamScroll").AddComponent<Camera> ();
		scroll.targetTexture = new RenderTexture (480, 270, 0);
		new GameObject ("Scene").transform.SetParent (scroll.transform);
		scroll.transform.GetChild (0).gameObject.AddComponent<MeshRenderer> ();
		var backdrop = new GameObject ("Backdrop").AddComponent<SpriteRenderer> ();
		// A 960 × 540 sprite gives the camera its bounds.
		backdrop.sprite = Sprite.Create (new Texture2D (960, 540), new Rect (0f, 0f, 960f, 540f), new Vector2 (0.5f, 0.5f));
		var cameraObject = new GameObject ("Camera2D", typeof (Camera), typeof (UnityEngine.U2D.PixelPerfectCamera));
		cameraObject.SetActive (false);
		var camera = cameraObject.AddComponent<CustomCamera2D> ();
		camera.Bounds = backdrop;
		camera.targetIsPlayer = false;
		cameraObject.SetActive (true);
		var rect = new GameObject ("Journal", typeof (RectTransform)).GetComponent<RectTransform> ();
		rect.anchoredPosition = new Vector2 (5f, 7f);
		var handler = rect.gameObject.AddComponent<AspectHandler> ();
		handler.rectTransform = rect;
		// The threshold of 1.5 divides wide screens from narrow ones.
		handler.AspectThreshold = 1.5f;
		handler.XOffset = 30f;

		Engine.SetScreen (1920, 1080);
		Engine.Frame ();
		// At 1920 × 1080 the aspect is about 1.78, above 1.5, so x is set to 0; the starting 5 is
		// replaced, not added to.
		Assert.Equal (new Vector2 (0f, 7f), rect.anchoredPosition);
		Engine.SetScreen (1024, 768);
		Engine.Frame ();
		// At 1024 × 768 the aspect is about 1.33, below 1.5, so x becomes the XOffset of 30; y
		// stays 7.
		Assert.Equal (new Vector2 (30f, 7f), rect.anchoredPosition);
		Engine.SetScreen (2560, 1080);
		Engine.Frame ();
		// At 2560 × 1080 the aspect is about 2.37, which counts as wide again.
		Assert.Equal (new Vector2 (0f, 7f), rect.anchoredPosition);
	}

	[Fact]
	public void J_BirdVariation ()
	{
		var variation = new GameObject ("Flock").AddComponent<BirdVariation> ();
		variation.StartVariation = 1f;
		var move = new ObjectMoveToPoint.Move { StartPosition = Vector3.zero, EndPosition = new Vector3 (10f, 0f, 0f) };
		bool moved = false;
		for (int i = 0; i < 10; i++)
		{
			var varied = variation.VariateMovement (move);
			// Sideways only, both ends by the same amount.
			Assert.Equal (0f, varied.StartPosition.x);
			Assert.Equal (10f, varied.EndPosition.x);
			// The shift stays within ±StartVariation, here ±1.
			Assert.InRange (varied.StartPosition.y, -1f, 1f);
			Assert.Equal (varied.StartPosition.y, varied.EndPosition.y);
			// Records whether any of the calls moved the path off zero.
			moved |= varied.StartPosition.y != 0f;
		}
		// At least one of the ten calls must shift the path.
		Assert.True (moved);

		variation.EndVariationBasedOnStartVariation = false;
		variation.StartVariation = 0f;
		variation.EndVariation = 0.5f;
		var other = variation.VariateMovement (move);
		// With an independent end variation and a start variation of 0, the start point is not
		// moved.
		Assert.Equal (Vector3.zero, other.StartPosition);
		// The end moves only within ±0.5, its own EndVariation.
		Assert.InRange (other.EndPosition.y, -0.5f, 0.5f);
	}

	[Fact]
	public void J_DialogueOptionStyle ()
	{
		KickStarter.CreateGameEngine ();
		// Language index 1 is Chinese for the last case below.
		KickStarter.speechManager.languages = new List<string> { "English", "Chinese" };
		var options = new GameObject ("Options");
		options.SetActive (false);
		var align = options.AddComponent<AlignDialogueOptions> ();
		align.regularFont = new Font ("Regular");
		align.bigFont = new Font ("Big");
		var texts = new List<VOText> ();
		for (int i = 0; i < 2; i++)
		{
			var option = new GameObject ("Option" + i);
			align.OptionButtons[i] = option.AddComponent<Button> ();
			texts.Add (option.AddComponent<VOText> ());
		}
		align.OptionButtons = new[] { align.OptionButtons[0], align.OptionButtons[1] };
		options.SetActive (true);

		// Entering the dialogue options state applies the bullet prefix and the font to every
		// option.
		KickStarter.stateHandler.gameState = GameState.DialogOptions;
		Assert.All (texts, t => Assert.Equal ("◆ ", t.Prefix));
		Assert.All (texts, t => Assert.Equal ("Regular", t.font.name));
		texts[0].text = "Hello";
		// VOText puts its prefix in front of any text assigned to it.
		Assert.Equal ("◆ Hello", texts[0].text);

		// On a phone-shaped screen, the big font and square bullets.
		KickStarter.stateHandler.gameState = GameState.Normal;
		Application.platform = RuntimePlatform.Android;
		// An aspect of 2340 / 1080, about 2.17, on Android counts as phone-shaped.
		Engine.SetScreen (2340, 1080);
		KickStarter.stateHandler.gameState = GameState.DialogOptions;
		Assert.Equal ("■ ", texts[1].Prefix);
		Assert.Equal ("Big", texts[1].font.name);

		// Chinese has no bullet and keeps the font.
		KickStarter.stateHandler.gameState = GameState.Normal;
		Options.SetLanguage (1);
		Application.platform = RuntimePlatform.WindowsPlayer;
		// Back on a desktop platform in Chinese, the prefix is empty and the big font from the
		// phone case remains.
		KickStarter.stateHandler.gameState = GameState.DialogOptions;
		Assert.Equal ("", texts[1].Prefix);
		Assert.Equal ("Big", texts[1].font.name);
	}

	[Fact]
	public void J_Calendar ()
	{
		KickStarter.CreateGameEngine ();
		KickStarter.speechManager.languages = new List<string> { "English", "German" };
		var variables = new GameObject ("Calendar").AddComponent<Variables> ();
		// The month value 2 selects the second entry of the month names.
		variables.vars.Add (new GVar (1) { label = "Month", val = 2 });
		variables.vars.Add (new GVar (2) { label = "StartDay", val = 1 });
		var grid = new GameObject ("Dates");
		var cells = new List<CalendarDate> ();
		Text MakeText (string name, Transform parent)
		{
			var text = new GameObject (name).AddComponent<Text> ();
			text.transform.SetParent (parent);
			return text;
		}
		// Thirty-five cells make a grid of five weeks.
		for (int i = 0; i < 35; i++)
		{
			var cell = new GameObject ("Cell" + i);
			cell.transform.SetParent (grid.transform);
			var date = cell.AddComponent<CalendarDate> ();
			date.button = cell.AddComponent<Button> ();
			date.button.targetGraphic = cell.AddComponent<Image> ();
			date.dayText = MakeText ("Day", cell.transform);
			date.specialDateText = MakeText ("Special", cell.transform);
			date.noteText = MakeText ("Note", cell.transform);
			date.moonText = MakeText ("Moon", cell.transform);
			cells.Add (date);
		}
		var months = new GameObject ("Months").AddComponent<TranslationTexts> ();
		foreach (string month in new[] { "January", "February", "March" })
		{
			months.Translated.Add (new TranslatedText { Text = month });
		}
		var special = new GameObject ("Special").AddComponent<TranslationTexts> ();
		// Special dates are keyed by a short date string, the same form passed when a cell is
		// clicked.
		special.Translated.Add (new TranslatedText { OptionalKey = "2/14/98", Text = "Valentine's" });
		var moon = new GameObject ("Moon").AddComponent<MoonSymbolDates> ();
		moon.FullMoon = "F";
		// The moon symbol is keyed in the same short date form.
		moon.Dates = new[] { new MoonSymbol { Date = "2/11/98", Symbol = MoonSymbol.MoonSymbolType.FullMoon } };
		var calendar = new GameObject ("Input").AddComponent<CalendarInput> ();
		calendar.Variables = variables;
		calendar.DatesParent = grid;
		calendar.MonthDate = MakeText ("Month", calendar.transform);
		calendar.MonthTexts = months;
		calendar.SpecialDatesTexts = special;
		calendar.DateNoteTexts = new GameObject ("Notes").AddComponent<TranslationTexts> ();
		calendar.MoonSymbolDates = moon;
		var list = new GameObject ("Picked").AddComponent<Cutscene> ();
		var step = ScriptableObject.CreateInstance<Count> ();
		list.actions.Add (step);
		list.useParameters = true;
		list.parameters.Add (new ActionParameter (0) { parameterType = ParameterType.String });
		calendar.SceneALToRun = list;

		// 1 February 1998 is a Sunday: the first cell.
		calendar.GenerateCalendar ();
		Assert.Equal ("February", calendar.MonthDate.text);
		Assert.Equal ("1", cells[0].dayText.text);
		Assert.Equal ("28", cells[27].dayText.text);
		// Cells after the last day are left blank, and their buttons are disabled.
		Assert.Equal ("", cells[28].dayText.text);
		Assert.False (cells[28].button.enabled);
		Assert.True (cells[13].specialDateText.gameObject.activeSelf);
		// Cell 13 holds the 14th, whose key has the special text.
		Assert.Equal ("Valentine's", cells[13].specialDateText.text);
		Assert.False (cells[12].specialDateText.gameObject.activeSelf);
		// Cell 10 holds the 11th, which gets the full moon symbol.
		Assert.Equal ("F", cells[10].moonText.text);
		Assert.False (cells[11].moonText.gameObject.activeSelf);

		cells[13].button.onClick.Invoke ();
		Assert.Equal ("2/14/98", list.GetParameter (0).stringValue);
		// Clicking a date passes its short key in parameter 0 and runs the list once.
		Assert.Equal (1, step.Runs);

		// Localised dates for a German player.
		calendar.LocalizeClickDates = true;
		Options.SetLanguage (1);
		calendar.GenerateCalendar ();
		cells[13].button.onClick.Invoke ();
		// With LocalizeClickDates set and German selected, the date is passed in day.month.year
		// form with a four-digit year.
		Assert.Equal ("14.02.1998", list.GetParameter (0).stringValue);

		// From the 15th (a Sunday) the month ends in cell 13.
		variables.GetVariable ("StartDay").IntegerValue = 15;
		calendar.GenerateCalendar ();
		// Starting from the 15th, cell 0 holds the 15th, so the 28th falls 13 cells later.
		Assert.Equal ("28", cells[13].dayText.text);
		Assert.Equal ("", cells[14].dayText.text);
		Assert.False (cells[14].button.enabled);
	}

	// The "DisplayBottom" menu as its prefab holds it: the "TextBottom" label, the animator, a typewriter sound source.
	static Menu MakeDisplayBottom (out MenuLabel label, out TextBottomAnimator animator, out TypewriterSounds sounds)
	{
		// The canvas is the menu's root; the label's text object and the audio and animator
		// components hang on it.
		var canvas = new GameObject ("DisplayBottomCanvas", typeof (RectTransform)).AddComponent<Canvas> ();
		var text = new GameObject ("TextBottom", typeof (RectTransform));
		text.transform.SetParent (canvas.transform);
		text.AddComponent<Text> ();
		// SetTextFont sits on the label text beside the Text component.
		text.AddComponent<SetTextFont> ();
		canvas.gameObject.AddComponent<AudioSource> ();
		// The typewriter sounds play through the AudioSource on the canvas.
		sounds = canvas.gameObject.AddComponent<TypewriterSounds> ();
		sounds.KeySound = AudioClip.Create ("Key", 441, 1, 44100, false);
		sounds.SpacebarSound = AudioClip.Create ("Space", 441, 1, 44100, false);
		animator = canvas.gameObject.AddComponent<TextBottomAnimator> ();
		animator.normalFont = new Font ("Normal");
		// The animator picks between these two fonts depending on the kind of text animation.
		animator.typewriterFont = new Font ("Typewriter");
		label = ScriptableObject.CreateInstance<MenuLabel> ();
		label.title = "TextBottom";
		// The label is named TextBottom, matching the text object created above.
		return NewMenu ("DisplayBottom", canvas, label);
	}

	[Fact]
	public void J_BottomText ()
	{
		KickStarter.CreateGameEngine ();
		var menu = MakeDisplayBottom (out MenuLabel label, out TextBottomAnimator animator, out TypewriterSounds sounds);
		// The delay tag inside the text sets a pause and is not displayed.
		var typewriter = new TextTypewriterAnimation
		{
			OriginalText = "Hi[delay:0.5] you",
			Color = new Color (1f, 0.5f, 0f, 1f),
			TypewriterAnimDuration = 0.6f,
			DisplayTime = 1f,
			FadeTime = 0.2f,
		};
		// A player whose locale writes decimals with a comma still gets the half-second pause.
		var culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo ("de-DE");
		typewriter.Show ();
		// The culture is restored at once, so later tests see the original one.
		CultureInfo.CurrentCulture = culture;
		Assert.True (menu.IsEnabled ());
		// Showing the text displays the first character straight away.
		Assert.Equal ("H", label.uiText.text);
		Assert.Equal ("Typewriter", label.uiText.font.name);
		Assert.Equal (new Color (1f, 0.5f, 0f, 1f), label.uiText.color);

		// One character at a time, with the half-second pause after "Hi".
		float shownHi = -1f, shownSpace = -1f;
		// At most 100 frames of 0.02 s, that is 2 s, are allowed for the whole text to appear.
		for (int i = 0; i < 100 && label.uiText.text != "Hi you"; i++)
		{
			Engine.Frame (0.02f);
			if (label.uiText.text == "Hi" && shownHi < 0f) shownHi = Time.time;
			if (label.uiText.text == "Hi " && shownSpace < 0f) shownSpace = Time.time;
		}
		Assert.Equal ("Hi you", label.uiText.text);
		// The gap between Hi and the space that follows is the 0.5 s delay plus at most one typing
		// step.
		Assert.InRange (shownSpace - shownHi, 0.5f, 0.7f);
		var source = menu.canvas.GetComponent<AudioSource> ();
		Assert.Same (sounds.KeySound, source.clip);
		// The key sound is the last clip played on the canvas's AudioSource and is still playing.
		Assert.True (source.isPlaying);
		Engine.Frames (40, 0.02f);
		// After another 0.8 s the text is still within its display time.
		Assert.True (menu.IsEnabled ());
		// Within 40 more frames the display time and the 0.2 s fade have run out and the menu is
		// off.
		Assert.True (Engine.RunUntil (() => !menu.IsEnabled (), 40, 0.02f));
	}

	[Fact]
	public void J_BottomText_Fade ()
	{
		KickStarter.CreateGameEngine ();
		var menu = MakeDisplayBottom (out MenuLabel label, out TextBottomAnimator animator, out TypewriterSounds sounds);
		var fade = new TextFadeAnimation { OriginalText = "Library", DisplayTime = 1f, FadeTime = 0.5f };
		fade.Show ();
		Assert.Equal ("Library", label.uiText.text);
		// Fade animations use the normal font.
		Assert.Equal ("Normal", label.uiText.font.name);
		// The menu starts fading in at once.
		Assert.True (menu.IsFading ());

		// On for the fade in and the display time, then fading out.
		Engine.Frames (14, 0.1f);
		Assert.True (menu.IsEnabled ());
		// At 1.4 s the 0.5 s fade in is over and the 1 s display time is still running.
		Assert.False (menu.IsFading ());
		Engine.Frames (2, 0.1f);
		// At 1.6 s the display time has ended and the fade out has begun.
		Assert.True (menu.IsFadingOut ());
		Engine.Frames (6, 0.1f);
		// At 2.2 s, after the 0.5 s fade out, the menu is off.
		Assert.False (menu.IsEnabled ());
	}

	[Fact]
	public void J_RememberSprites ()
	{
		string resources = System.IO.Path.Combine (Engine.DataFolder, "resources");
		System.IO.Directory.CreateDirectory (resources);
		// Files named after the sprites used below are written to the data folder's resources
		// directory, so the saved names have matching assets when loading.
		foreach (string asset in new[] { "door.png", "kathy_face.png", "sign_en.png" })
		{
			System.IO.File.WriteAllBytes (System.IO.Path.Combine (resources, asset), new byte[24]);
		}
		KickStarter.CreateGameEngine ();
		KickStarter.speechManager.languages = new List<string> { "English", "German" };

		var door = new GameObject ("Door").AddComponent<RememberImage> ();
		// Adding RememberImage leaves an Image on the object, which is read here.
		var image = door.GetComponent<Image> ();
		image.sprite = MakeSprite ("door");
		string saved = door.SaveData ();
		image.sprite = MakeSprite ("wall");
		door.LoadData (saved, true);
		// Loading replaces the current sprite with the one named in the save.
		Assert.Equal ("door", image.sprite.name);
		Assert.NotNull (image.sprite);

		var kathy = new GameObject ("Kathy");
		kathy.AddComponent<NPC> ().portraitIcon.texture = new Texture2D (8, 8) { name = "kathy_face" };
		var portrait = kathy.AddComponent<RememberPortrait> ();
		// The portrait's constant ID is given before saving.
		portrait.constantID = 21;
		saved = portrait.SaveData ();
		kathy.GetComponent<NPC> ().portraitIcon.texture = null;
		portrait.LoadData (saved, true);
		// Loading restores a texture with the saved name onto the NPC's portrait icon.
		Assert.Equal ("kathy_face", kathy.GetComponent<NPC> ().portraitIcon.texture.name);

		// Languages without a sprite are not saved.
		var sign = new GameObject ("Sign");
		var signImage = sign.AddComponent<Image> ();
		var translated = sign.AddComponent<RememberTranslatedImage> ();
		// German has no image, so only English has a sprite to save.
		sign.GetComponent<TranslatedImage> ().Translations = new TranslationImages { Languages = new List<string> { "English", "German" }, Images = new List<Sprite> { MakeSprite ("sign_en"), null } };
		saved = translated.SaveData ();
		// The saved data lists only the languages that have a sprite.
		Assert.Contains ("\"Languages\":[\"English\"]", saved.Replace (" ", ""));
		sign.GetComponent<TranslatedImage> ().Translations = new TranslationImages ();
		signImage.sprite = null;
		translated.LoadData (saved, true);
		Assert.Equal ("sign_en", signImage.sprite.name);
		// Loading rebuilds the translations with English only and applies its sprite to the image.
		Assert.Equal (new[] { "English" }, sign.GetComponent<TranslatedImage> ().Translations.Languages);
	}
}
