// Jobs of ../shared/jobs/part3.md.
using System;
using System.Collections.Generic;
using System.Linq;
using AC;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Button = UnityEngine.UI.Button;

/// <summary>
/// Most tests build their scene objects by hand, move time with Engine.Frame or Engine.Frames, and
/// then read the component's visible result. Tests that touch Adventure Creator managers, inventory
/// or events call KickStarter.CreateGameEngine first. CaptureLog and LoggingList come from
/// EngineTest and let an assertion see which action lists ran.
/// </summary>
public class Part3Tests : EngineTest
{
	[Fact]
	public void J_SplashLoader ()
	{
		// Adding the loader is the only trigger; the Boot scene must still be active right after
		// it, so the switch happens later.
		new GameObject ("SplashLoader").AddComponent<LoadSplashScreen> ();
		Assert.Equal ("Boot", SceneManager.GetActiveScene ().name);

		// RunUntil keeps stepping frames until Splash is the active scene or the limit of 10 runs
		// out, and returns false if it runs out. Once the splash is reached, the cursor must be
		// hidden.
		Assert.True (Engine.RunUntil (() => SceneManager.GetActiveScene ().name == "Splash", 10));
		Assert.False (Cursor.visible);
	}

	[Fact]
	public void J_MoonSymbols ()
	{
		var dates = new GameObject ("Moon").AddComponent<MoonSymbolDates> ();
		dates.NewMoon = "N";
		dates.FullMoon = "F";
		dates.Dates = new[]
		{
			new MoonSymbol { Date = "3", Symbol = MoonSymbol.MoonSymbolType.NewMoon },
			new MoonSymbol { Date = "12", Symbol = MoonSymbol.MoonSymbolType.FullMoon },
		};

		// Lookup is by exact date string, and each date returns the symbol text assigned to its
		// type: "12" returns "F" and "3" returns "N".
		Assert.Equal ("F", dates.GetSymbolForDate ("12"));
		Assert.Equal ("N", dates.GetSymbolForDate ("3"));
		// A date with no entry returns an empty string, not null.
		Assert.Equal ("", dates.GetSymbolForDate ("13"));
	}

	[Fact]
	public void J_TextBase ()
	{
		var button = new GameObject ("Button");
		button.AddComponent<Button> ();
		var label = new GameObject ("Label").AddComponent<Text> ();
		label.transform.SetParent (button.transform);
		var colour = button.AddComponent<ButtonTextDisable> ();
		var font = button.AddComponent<SetTextFont> ();
		// The button carries its own Text, and Label is a child Text. Both components on the
		// button must write to the button's own Text and leave the child alone.
		var own = button.AddComponent<Text> ();

		colour.CurrentColor = new Color (0.5f, 0f, 0f, 1f);
		// Setting the colour is enough to change the Text; no frame is needed.
		Assert.Equal (new Color (0.5f, 0f, 0f, 1f), own.color);
		var f = new Font ("Bold");
		font.CurrentFont = f;
		Assert.Same (f, own.font);
		// The child label keeps its font, so the font goes only to the Text on the button itself.
		Assert.NotSame (f, label.font);

		// Unity only destroys objects at the end of a frame, so a frame runs before a replacement
		// Text is added.
		UnityEngine.Object.Destroy (own);
		Engine.Frame ();
		var other = button.AddComponent<Text> ();
		font.CurrentFont = f;
		// The replacement Text must get the font set after the old component was destroyed.
		Assert.Same (f, other.font);
	}

	[Fact]
	public void J_TextBase_ColorReachesAChildText ()
	{
		var button = new GameObject ("Button");
		button.AddComponent<Button> ();
		var label = new GameObject ("Label").AddComponent<Text> ();
		label.transform.SetParent (button.transform);
		// This button has no Text of its own, only the child label.
		var colour = button.AddComponent<ButtonTextDisable> ();

		colour.CurrentColor = new Color (0f, 0f, 1f, 1f);
		// Without a Text on the button, the colour goes to the child Text instead.
		Assert.Equal (new Color (0f, 0f, 1f, 1f), label.color);
		// The getter reads back from the label, so both sides agree.
		Assert.Equal (label.color, colour.CurrentColor);
	}

	[Fact]
	public void J_Framerate ()
	{
		var go = new GameObject ("FPS");
		var text = go.AddComponent<Text> ();
		// With one-second sampling, each 0.02 s frame is a rate of 1 / 0.02 = 50 fps.
		go.AddComponent<Framerate> ().SampleIntervalInSeconds = 1f;

		Engine.Frame (0.02f);
		// The first frame already shows a reading of "5 fps".
		Assert.Equal ("5 fps", text.text);
		Engine.Frames (40, 0.02f);
		// After 41 frames, only 0.82 s has passed, which is under the 1 s interval, so the first
		// reading is still shown.
		Assert.Equal ("5 fps", text.text);
		Engine.Frames (60, 0.02f);
		// After 101 frames, 2.02 s has passed, which is over the interval, so the sampled rate of
		// 50 fps appears.
		Assert.Equal ("50 fps", text.text);
	}

	[Fact]
	public void J_GlowFading ()
	{
		var glows = new List<SpriteRenderer> { new GameObject ("A").AddComponent<SpriteRenderer> (), new GameObject ("B").AddComponent<SpriteRenderer> () };
		var fading = new GameObject ("Glows").AddComponent<GlowFading> ();
		fading.Glows = glows;
		// Opacity moves within 0.2 to 0.8, with up to 0.1 of randomness, and each fade takes
		// exactly one second because both ends of the range are 1.
		fading.OpacityRange = new Range (0.2f, 0.8f);
		fading.OpacityRandomness = 0.1f;
		fading.FadeTimeRange = new Range (1f, 1f);

		var alphas = new List<float>[] { new List<float> (), new List<float> () };
		// Each glow's alpha is recorded after every one of 130 frames, so there is one sample per
		// frame to search.
		for (int i = 0; i < 130; i++)
		{
			Engine.Frame ();
			alphas[0].Add (glows[0].color.a);
			alphas[1].Add (glows[1].color.a);
		}
		foreach (var a in alphas)
		{
			// For each glow, the lowest alpha must land within the randomness band above 0.2. It
			// must be reached between frames 55 and 65, and after it the alpha must climb back to
			// between 0.7 and 0.8.
			int low = a.IndexOf (a.Min ());
			Assert.InRange (a[low], 0.2f, 0.3f);
			Assert.InRange (low, 55, 65);
			Assert.InRange (a.Skip (low).Max (), 0.7f, 0.8f);
		}
	}

	[Fact]
	public void J_GradientAnim ()
	{
		var go = new GameObject ("Gradient");
		// The object is inactive while the component is added, so AnimateTime is set before Unity
		// runs the component's enable code.
		go.SetActive (false);
		var gradient = go.AddComponent<GradientAnimation> ();
		gradient.AnimateTime = 5f;
		go.SetActive (true);
		// Activating the object must have given it a SpriteRenderer, and the shader's AnimateTime
		// value is read from that renderer's material.
		var material = go.GetComponent<SpriteRenderer> ().material;

		Engine.Frame (1f);
		Engine.Frames (2, 1f);
		// Three one-second frames give 0.4 of the five-second AnimateTime, which is two seconds of
		// progress. Precision 4 compares to four decimal places.
		Assert.Equal (0.4f, material.GetFloat ("AnimateTime"), 4);

		// Complete jumps the shader value straight to 1.
		gradient.Complete ();
		Assert.Equal (1f, material.GetFloat ("AnimateTime"));
		// After Complete, later frames leave the value at 1 and do not go on animating.
		Engine.Frame (1f);
		Assert.Equal (1f, material.GetFloat ("AnimateTime"));
	}

	[Fact]
	public void J_AnimLoopStates ()
	{
		var animator = new GameObject ("Fan").AddComponent<Animator> ();
		var controller = Engine.AnimatorController ("Fan", Engine.Clip ("Spin", 0.5f, true));
		var loop = ScriptableObject.CreateInstance<LoopClip> ();
		// MinTime equals MaxTime, so the loop always runs exactly 2 s.
		loop.MinTime = loop.MaxTime = 2f;
		Engine.AddStateBehaviour (controller, "Spin", loop);
		// The trigger is set before the controller is assigned, so it is already on when the Spin
		// state is first entered.
		animator.SetTrigger ("LoopFinished");
		animator.runtimeAnimatorController = controller;

		// Entering the looping state clears the trigger; it is set once the loop has run its time.
		Engine.Frame ();
		Assert.False (animator.GetBool ("LoopFinished"));
		// At 1.9 s the 2 s loop has not finished, so the trigger must stay clear.
		Engine.Frame (1.9f);
		Assert.False (animator.GetBool ("LoopFinished"));
		// The extra 0.2 s makes 2.1 s in the state, which passes the 2 s mark, so LoopFinished is
		// set.
		Engine.Frame (0.2f);
		Assert.True (animator.GetBool ("LoopFinished"));
	}

	[Fact]
	public void J_AnimLoopStates_MachineReentryKeepsTheEndTime ()
	{
		var animator = new GameObject ("Fan").AddComponent<Animator> ();
		var controller = Engine.AnimatorController ("Fan", Engine.Clip ("Idle", 0.5f, true), Engine.Clip ("Spin", 0.5f, true));
		var loop = ScriptableObject.CreateInstance<LoopStateMachine> ();
		// The behaviour is the state-machine variant, with the same fixed 2 s duration.
		loop.MinTime = loop.MaxTime = 2f;
		Engine.AddStateBehaviour (controller, "Spin", loop);
		animator.runtimeAnimatorController = controller;
		// This frame lets the controller start in its first state, Idle.
		Engine.Frame ();

		// Coming back into the machine before its time is up keeps the first end time.
		animator.Play ("Spin");
		Engine.Frame (1.5f);
		// Leaving and re-entering Spin in the same frame must not restart the timer.
		animator.Play ("Idle");
		animator.Play ("Spin");
		// 1.5 s plus 0.6 s makes 2.1 s since the first entry, which is past 2 s. If re-entry had
		// reset the end time, only 0.6 s would have counted.
		Engine.Frame (0.6f);
		Assert.True (animator.GetBool ("LoopFinished"));

		animator.Play ("Idle");
		// Entering again after the time has run out starts a new loop, so the trigger is cleared
		// at once, before any frame passes.
		animator.Play ("Spin");
		Assert.False (animator.GetBool ("LoopFinished"));
	}

	[Fact]
	public void J_LoopImage ()
	{
		var go = new GameObject ("Wall");
		var image = go.AddComponent<RawImage> ();
		// The texture is 64 by 256 pixels and the rect is 64 by 512, so the image must tile
		// vertically.
		image.texture = new Texture2D (64, 256);
		image.rectTransform.sizeDelta = new Vector2 (64f, 512f);
		go.AddComponent<LoopImage> ();
		Engine.Frames (2);

		// The uv height is 512 / 256 = 2 repeats. The width is 64 / 64 = 1, so there is no
		// horizontal tiling.
		Assert.Equal (2f, image.uvRect.height, 4);
		Assert.Equal (1f, image.uvRect.width);
	}

	[Fact]
	public void J_MulticolumnList ()
	{
		var go = new GameObject ("List");
		// The four Old children are placed under Left while the list is inactive, so they already
		// count when the component becomes active.
		go.SetActive (false);
		var list = go.AddComponent<MulticolumnList> ();
		list.Columns.Add (new GameObject ("Left"));
		list.Columns.Add (new GameObject ("Right"));
		for (int i = 0; i < 4; i++)
		{
			new GameObject ("Old").transform.SetParent (list.Columns[0].transform);
		}
		go.SetActive (true);
		var prefab = new GameObject ("Entry");

		list.Add (prefab);
		// The first Add joins Left, taking it from 4 children to 5.
		Assert.Equal (5, list.Columns[0].transform.childCount);
		GameObject added = list.Add (prefab);
		// The next Add goes to the Right column, and the returned object is the new instance
		// parented there.
		Assert.Same (list.Columns[1].transform, added.transform.parent);
		for (int i = 0; i < 4; i++)
		{
			list.Add (prefab);
		}
		// NumberOfAdded is 10, which includes the four children that were there before plus the
		// six added.
		Assert.Equal (10, list.NumberOfAdded);
		// At this count any further Add throws a plain Exception.
		Assert.Throws<Exception> (() => list.Add (prefab));
	}

	[Fact]
	public void J_NestedSortOrder ()
	{
		var parent = new GameObject ("Tree");
		parent.SetActive (false);
		var child = new GameObject ("Leaves");
		child.transform.SetParent (parent.transform);
		var childSprite = child.AddComponent<SpriteRenderer> ();
		// The child's order is relative to the parent: the parent's 10 plus the child's 2 gives
		// 12.
		child.AddComponent<NestedSortOrder> ().ThisOrder = 2;
		parent.AddComponent<SpriteRenderer> ();
		var order = parent.AddComponent<NestedSortOrder> ();
		order.ThisOrder = 10;
		parent.SetActive (true);

		// Two frames let both components apply their orders.
		Engine.Frames (2);
		Assert.Equal (10, parent.GetComponent<SpriteRenderer> ().sortingOrder);
		Assert.Equal (12, childSprite.sortingOrder);

		order.ThisOrder = 20;
		Engine.Frames (2);
		// When the parent's order changes, the child follows after two frames: 20 + 2 = 22.
		Assert.Equal (22, childSprite.sortingOrder);
	}

	[Fact]
	public void J_SpeechAlign ()
	{
		var bubble = new GameObject ("Bubble", typeof (RectTransform));
		bubble.SetActive (false);
		// The starting offset of (5, 5) must be reset to zero when the component is enabled.
		bubble.transform.localPosition = new Vector3 (5f, 5f, 0f);
		var group = bubble.AddComponent<VerticalLayoutGroup> ();
		var text = new GameObject ("Line").AddComponent<Text> ();
		text.transform.SetParent (bubble.transform);
		text.alignment = TextAnchor.UpperLeft;
		bubble.AddComponent<NonBlockingSpeechAlignment> ();
		// Alignment is read once on enable, before any frame runs.
		bubble.SetActive (true);

		var rect = bubble.GetComponent<RectTransform> ();
		// UpperLeft maps to a pivot of (0, 1), and the layout group's child alignment copies the
		// text anchor.
		Assert.Equal (new Vector2 (0f, 1f), rect.pivot);
		Assert.Equal (Vector3.zero, rect.localPosition);
		Assert.Equal (TextAnchor.UpperLeft, group.childAlignment);

		text.alignment = TextAnchor.MiddleRight;
		// Changing the text's alignment is picked up on the next frame. MiddleRight maps to a
		// pivot of (1, 0.5).
		Engine.Frame ();
		Assert.Equal (new Vector2 (1f, 0.5f), rect.pivot);
		Assert.Equal (TextAnchor.MiddleRight, group.childAlignment);
	}

	[Fact]
	public void J_Utils ()
	{
		// Each component rounds on its own: 1.4 becomes 1 and 2.6 becomes 3.
		Assert.Equal (new Vector3 (1f, 3f, 0f), new Vector3 (1.4f, 2.6f, 0f).RoundComponents ());
		// The selector maps each item to an ID, and the result is the smallest ID not in use. IDs
		// 0 and 1 are taken, so the answer is 2, even though 3 is also present.
		Assert.Equal (2, new List<int> { 3, 0, 1 }.GetFirstUnusedID (x => x));
		// At the origin the noise is 0.5, and for any other input it stays within 0 to 1.
		Assert.Equal (0.5f, Noise.cnoise01 (0f, 0f), 4);
		Assert.InRange (Noise.cnoise01 (3.7f, 1.2f), 0f, 1f);
		// A lock starting at 0 and lasting 2 is expired at time 3 and still active at 1.5.
		Assert.True (new LockedMemory { StartTime = 0f, Duration = 2f }.IsExpired (3f));
		Assert.False (new LockedMemory { StartTime = 0f, Duration = 2f }.IsExpired (1.5f));
		// A duration of 0 never expires, even at time 30.
		Assert.False (new LockedMemory { StartTime = 0f, Duration = 0f }.IsExpired (30f));
		Assert.True (new GameResolution (640, 360).SameSize (new GameResolution (640, 360)));

		var logs = CaptureLog ();
		var hp = new LogOnChange<int> ("hp");
		// Three calls produce exactly one log line: only the change to 5 is logged, and repeating
		// 5 logs nothing.
		hp.CheckChange (0);
		hp.CheckChange (5);
		hp.CheckChange (5);
		Assert.Equal (new[] { "Log: hp changed to 5" }, logs);
	}

	[Fact]
	public void J_FocusInput ()
	{
		KickStarter.CreateGameEngine ();
		new GameObject ("EventSystem").AddComponent<EventSystem> ();
		var input = new GameObject ("Name").AddComponent<InputField> ();
		input.textComponent = new GameObject ("NameText").AddComponent<Text> ();
		var go = new GameObject ("Focus");
		// The input field is assigned before activation so the component sees it when enabled.
		go.SetActive (false);
		go.AddComponent<FocusInput> ().Input = input;
		go.SetActive (true);

		Engine.Frames (20);
		// Focus comes after a delay: the field is still unfocused after 20 frames and focused by
		// frame 35.
		Assert.False (input.isFocused);
		Engine.Frames (15);
		Assert.True (input.isFocused);
		// Focusing also makes the field the EventSystem's selected object.
		Assert.Same (input.gameObject, EventSystem.current.currentSelectedGameObject);
	}

	[Fact]
	public void J_FocusInput_NotWithController ()
	{
		KickStarter.CreateGameEngine ();
		// With keyboard-or-controller input, the field is never focused and nothing is selected,
		// even after 40 frames.
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		new GameObject ("EventSystem").AddComponent<EventSystem> ();
		var input = new GameObject ("Name").AddComponent<InputField> ();
		input.textComponent = new GameObject ("NameText").AddComponent<Text> ();
		new GameObject ("Focus").AddComponent<FocusInput> ().Input = input;

		Engine.Frames (40);
		Assert.False (input.isFocused);
		Assert.Null (EventSystem.current.currentSelectedGameObject);
	}

	[Fact]
	public void J_SaveListScroll ()
	{
		KickStarter.CreateGameEngine ();
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		new GameObject ("EventSystem").AddComponent<EventSystem> ();
		var go = new GameObject ("Saves", typeof (RectTransform));
		go.SetActive (false);
		go.GetComponent<RectTransform> ().sizeDelta = new Vector2 (100f, 100f);
		var scroll = go.AddComponent<ScrollRect> ();
		var content = new GameObject ("Content").AddComponent<RectTransform> ();
		content.SetParent (go.transform, false);
		// The viewport is 100 high and the content 500 high, so the list can scroll through 400
		// units.
		content.sizeDelta = new Vector2 (100f, 500f);
		scroll.content = content;
		var buttons = new List<SaveGameButton> ();
		for (int i = 0; i < 5; i++)
		{
			var button = new GameObject ("Save" + i).AddComponent<SaveGameButton> ();
			button.transform.SetParent (content, false);
			buttons.Add (button);
		}
		var focus = go.AddComponent<FocusSelectedSave> ();
		// The lerp time is short enough that one frame lands on the target position.
		focus.lerpTime = 1f / 60f;
		go.SetActive (true);

		EventSystem.current.SetSelectedGameObject (buttons[2].gameObject);
		Engine.Frame ();
		// Selecting the middle of five buttons scrolls to 0.5, halfway through the list.
		Assert.Equal (0.5f, scroll.verticalNormalizedPosition, 3);
		EventSystem.current.SetSelectedGameObject (buttons[4].gameObject);
		Engine.Frame ();
		// Selecting the last button scrolls to the bottom, 0.
		Assert.Equal (0f, scroll.verticalNormalizedPosition, 3);
	}

	[Fact]
	public void J_InputIcons ()
	{
		KickStarter.CreateGameEngine ();
		// With the default input method every known action shows "Keyboard", and an unknown action
		// shows "MISSING".
		Assert.Equal ("Keyboard", IconMappings.GetInputIcon ("Interact"));
		Assert.Equal ("MISSING", IconMappings.GetInputIcon ("Foo"));

		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		// In controller mode the icon is a glyph, and which glyph depends on the connected
		// joystick. Connecting the joystick with this name and GUID switches it to a different
		// glyph.
		Assert.Equal ("┤", IconMappings.GetInputIcon ("Interact"));
		Engine.ConnectJoystick ("Wireless Controller", new Guid ("cd9718bf-a87a-44bc-8716-60a0def28a9f"));
		Assert.Equal ("┥", IconMappings.GetInputIcon ("Interact"));

		KickStarter.settingsManager.inputMethod = InputMethod.TouchScreen;
		// Touch-screen input shows "Touch" no matter what joystick is connected.
		Assert.Equal ("Touch", IconMappings.GetInputIcon ("Interact"));
	}

	[Fact]
	public void J_TypingSfx ()
	{
		KickStarter.CreateGameEngine ();
		var sounds = ScriptableObject.CreateInstance<KeyboardInputSounds> ();
		sounds.Erase = AudioClip.Create ("Erase", 100, 1, 44100, false);
		sounds.Press = new[] { AudioClip.Create ("Press1", 100, 1, 44100, false), AudioClip.Create ("Press2", 100, 1, 44100, false) };
		var sound = new GameObject ("KeySound").AddComponent<Sound> ();
		var text = new GameObject ("Typed").AddComponent<Text> ();
		text.text = "ab";
		var sfx = text.gameObject.AddComponent<InputSfx> ();
		sfx.Sound = sound;
		sfx.KeyboardSounds = sounds;
		// The text present on the first frame is only a baseline and plays nothing.
		Engine.Frame ();
		Assert.False (sound.IsPlaying ());

		text.text = "abc";
		Engine.Frame ();
		// A character added plays one of the Press clips, picked from the array.
		Assert.Contains (sound.GetAudioSource ().clip, sounds.Press);
		text.text = "ab";
		Engine.Frame ();
		// A character removed plays the Erase clip.
		Assert.True (sound.IsPlayingClip (sounds.Erase));

		sound.Stop ();
		// After the sound is stopped by hand, removing another character must leave the sound
		// silent.
		text.text = "a";
		Engine.Frame ();
		Assert.False (sound.IsPlaying ());

		// A text change that follows a finished load plays nothing.
		KickStarter.eventManager.Call_OnFinishLoading ();
		text.text = "abcdef";
		Engine.Frame ();
		Assert.False (sound.IsPlaying ());
	}

	[Fact]
	public void J_NewspaperPages ()
	{
		KickStarter.CreateGameEngine ();
		var variables = new GameObject ("PaperVars").AddComponent<Variables> ();
		// The selected article is held in the ArticleInventoryID variable. ArticlePage is its
		// companion variable, created without a value.
		variables.vars.Add (new GVar (0) { label = "ArticleInventoryID", val = 101 });
		variables.vars.Add (new GVar (1) { label = "ArticlePage" });
		var pages = new GameObject ("Papers").AddComponent<InventoryNewspapersPagination> ();
		pages.Variables = variables;
		pages.Newspapers = new List<InventoryNewspaper>
		{
			new InventoryNewspaper { InventoryID = 101, PaperPage1 = new GameObject ("A1"), PaperPage2 = new GameObject ("A2") },
			new InventoryNewspaper { InventoryID = 102, PaperPage1 = new GameObject ("B1"), PaperPage2 = new GameObject ("B2") },
			new InventoryNewspaper { InventoryID = 103, PaperPage1 = new GameObject ("C1"), PaperPage2 = new GameObject ("C2") },
		};
		// Only item 103 is in the inventory. 101 is shown only because the variable starts on it,
		// and 102 is never held.
		KickStarter.runtimeInventory.localItems.Add (new InvItem (103, "Article C"));

		pages.ShowPage ();
		Assert.Equal ("A1", pages.GetNewspaperData ().name);
		// On the first page of the first article there is no previous page, but a next page
		// exists.
		Assert.False (pages.CanChangeToPrevious ());
		Assert.True (pages.CanChangeToNext ());
		pages.ChangePage (1, pages.GetNewspaperData ());
		Assert.Equal ("A2", pages.GetNewspaperData ().name);
		// Going next from A2 skips 102, which is not in the inventory, and opens C1.
		pages.ChangePage (1, pages.GetNewspaperData ());
		Assert.Equal ("C1", pages.GetNewspaperData ().name);
		// Going back from C1 finds no earlier article in the inventory, so C1 stays open.
		pages.ChangePage (-1, pages.GetNewspaperData ());
		Assert.Equal ("C1", pages.GetNewspaperData ().name);

		// An article without a second page: all still close, and paging back opens its first page.
		pages.Newspapers[0].PaperPage2 = null;
		// Deactivating must close every page, including C2, even though A's second page is now
		// null.
		pages.DeactivateNewspapers ();
		Assert.False (pages.Newspapers[2].PaperPage2.activeSelf);
		KickStarter.runtimeInventory.localItems.Add (new InvItem (101, "Article A"));
		// With 101 now held, going back opens A1. A has no second page, so its first page is the
		// one shown.
		pages.ChangePage (-1, pages.GetNewspaperData ());
		Assert.Equal ("A1", pages.GetNewspaperData ().name);

		variables.GetVariable ("ArticleInventoryID").IntegerValue = 999;
		// An article ID that matches no newspaper throws a plain Exception.
		Assert.Throws<Exception> (() => pages.GetNewspaperData ());
	}

	[Fact]
	public void J_ItemInHotspot ()
	{
		KickStarter.CreateGameEngine ();
		var cup = new InvItem (7, "Cup") { binID = 1 };
		KickStarter.inventoryManager.items.Add (new InvItem (3, "Key") { binID = 0 });
		KickStarter.inventoryManager.items.Add (new InvItem (4, "Plate") { binID = 1 });
		KickStarter.inventoryManager.items.Add (cup);
		var shelf = new GameObject ("Shelf").AddComponent<Hotspot> ();
		// The shelf hotspot starts off, and the slot under it watches for itemID 1. That value
		// matches the cup's binID, not its item ID of 7.
		shelf.TurnOff ();
		var slot = new GameObject ("CupSlot");
		slot.transform.SetParent (shelf.transform);
		slot.AddComponent<ItemInHotspot> ().itemID = 1;

		// The Plate passed in is a fresh InvItem without the binID given to the registered Plate,
		// so selecting it leaves the shelf off.
		KickStarter.runtimeInventory.SelectItem (new InvItem (4, "Plate"));
		KickStarter.runtimeInventory.SetNull ();
		Assert.False (shelf.IsOn ());
		// Selecting the cup turns the shelf on, and it stays on after the selection is cleared.
		KickStarter.runtimeInventory.SelectItem (cup);
		KickStarter.runtimeInventory.SetNull ();
		Assert.True (shelf.IsOn ());
	}

	[Fact]
	public void J_KathyEscape ()
	{
		KickStarter.CreateGameEngine ();
		new GameObject ("Player").AddComponent<AC.Player> ();
		var escape = new GameObject ("Escape").AddComponent<KathyEscape> ();
		escape.SafePoints = new List<Marker> ();
		// The safe points sit at distances from the threat at (10, 0) of 5, 15, about 11.66 and
		// 9.5.
		foreach (var position in new[] { new Vector3 (5f, 0f, 0f), new Vector3 (-5f, 0f, 0f), new Vector3 (0f, 6f, 0f), new Vector3 (0.5f, 0f, 0f) })
		{
			var marker = new GameObject ("Marker" + position.x + "," + position.y).AddComponent<Marker> ();
			marker.transform.position = position;
			escape.SafePoints.Add (marker);
		}
		escape.AvoidPoint = new GameObject ("Threat").transform;
		escape.AvoidPoint.position = new Vector3 (10f, 0f, 0f);

		// The point at (-5, 0), the farthest at 15, is chosen.
		Assert.Same (escape.SafePoints[1].gameObject, escape.GetEscapePoint ());
		escape.AvoidPoint.position = new Vector3 (-10f, 0f, 0f);
		// With the threat at (-10, 0) the distances become 15, 5, about 11.66 and 10.5, so (5, 0)
		// is chosen.
		Assert.Same (escape.SafePoints[0].gameObject, escape.GetEscapePoint ());
	}

	[Fact]
	public void J_LightPoleGlow ()
	{
		var pole = new GameObject ("Pole");
		// The pole is scaled to half in x and y, and the glow's authored local position is (1, 2).
		pole.transform.localScale = new Vector3 (0.5f, 0.5f, 1f);
		var glow = new GameObject ("Glow");
		glow.transform.SetParent (pole.transform);
		glow.transform.localPosition = new Vector3 (1f, 2f, 0f);
		glow.AddComponent<SpriteRenderer> ();
		var placement = glow.AddComponent<LightPoleGlowPlacement> ();
		placement.ChangeCurve = AnimationCurve.Linear (0f, 0f, 1f, 1f);
		Engine.Frame ();

		// At half scale the glow moves to (1.5, 2.5) and its alpha becomes 0.55 through the linear
		// ChangeCurve.
		Assert.Equal (new Vector3 (1.5f, 2.5f, 0f), glow.transform.localPosition);
		Assert.Equal (0.55f, glow.GetComponent<SpriteRenderer> ().color.a, 4);
		pole.transform.localScale = Vector3.one;
		Engine.Frame ();
		// At full scale the glow returns to (1, 2) with alpha 1, so the placement is recomputed
		// every frame from the authored offset.
		Assert.Equal (new Vector3 (1f, 2f, 0f), glow.transform.localPosition);
		Assert.Equal (1f, glow.GetComponent<SpriteRenderer> ().color.a, 4);
	}

	[Fact]
	public void J_LockSpriteDepth ()
	{
		KickStarter.CreateGameEngine ();
		var go = new GameObject ("Andrea");
		go.SetActive (false);
		var character = go.AddComponent<NPC> ();
		var sorting = new GameObject ("Sprite").AddComponent<FollowSortingMap> ();
		sorting.transform.SetParent (go.transform);
		var lockDepth = go.AddComponent<LockSpriteDepth> ();
		go.SetActive (true);

		// Lock sets both flags at once: scale locking on the NPC and sorting locking on the
		// child's FollowSortingMap. Unlock clears both.
		lockDepth.Lock ();
		Assert.True (character.lockScale);
		Assert.True (sorting.lockSorting);
		lockDepth.Unlock ();
		Assert.False (character.lockScale);
		Assert.False (sorting.lockSorting);
	}

	[Fact]
	public void J_LoadGame ()
	{
		KickStarter.CreateGameEngine ();
		var logs = CaptureLog ();
		var variables = new GameObject ("SaveVars").AddComponent<Variables> ();
		variables.vars.Add (new GVar (0) { label = "SaveError", type = VariableType.String });
		var go = new GameObject ("LoadMenu");
		go.SetActive (false);
		var load = go.AddComponent<LoadGame> ();
		load.Variables = variables;
		load.OnLoadFailed = go.AddComponent<CallAL> ();
		load.OnLoadFailed.ALToRun = LoggingList ("load failed shown");
		go.SetActive (true);

		// No save with ID 3 exists, so after a frame the message is written into SaveError and the
		// OnLoadFailed action list runs.
		load.Load (3);
		Engine.Frame ();
		Assert.Equal ("No save file with ID 3", variables.GetVariable ("SaveError").TextValue);
		Assert.Contains (logs, l => l.Contains ("load failed shown"));

		// A failed-load event raised directly also writes its message into the variable.
		KickStarter.eventManager.Call_OnFailLoading (2, "bad");
		Assert.Equal ("bad", variables.GetVariable ("SaveError").TextValue);
	}

	[Fact]
	public void J_HotspotSelector ()
	{
		KickStarter.CreateGameEngine ();
		var hotspots = new List<Hotspot> ();
		foreach (var position in new[] { new Vector3 (0f, 1f, 0f), new Vector3 (1f, 0f, 0f), new Vector3 (-1f, 0f, 0f) })
		{
			var hotspot = new GameObject ("Hotspot" + position).AddComponent<Hotspot> ();
			hotspot.highlight = new GameObject ("Glow").AddComponent<Highlight> ();
			hotspot.highlight.transform.position = position;
			hotspots.Add (hotspot);
		}
		var selector = new HotspotSelector (30f, 90f);

		Assert.Same (hotspots[1], selector.GetSelected (hotspots, Vector2.zero, 90f));
		Assert.Same (hotspots[2], selector.GetSelected (hotspots, Vector2.zero, -80f));
		Assert.Same (hotspots[0], selector.GetSelected (hotspots, Vector2.zero, 10f));
		Assert.Null (selector.GetSelected (new List<Hotspot> (), Vector2.zero, 10f));

		hotspots[0].customControllerIconPos = new GameObject ("Icon").transform;
		hotspots[0].customControllerIconPos.position = new Vector3 (0f, -1f, 0f);
		Assert.Same (hotspots[0], selector.GetSelected (hotspots, Vector2.zero, 180f));
	}

	[Fact]
	public void J_ImageBlink ()
	{
		var go = new GameObject ("Warning");
		go.SetActive (false);
		var image = go.AddComponent<Image> ();
		image.color = new Color (1f, 0f, 0f, 0.8f);
		var blink = go.AddComponent<ImageBlink> ();
		blink.OffTime = new Range (0.2f, 0.2f);
		blink.OnTime = new Range (0.3f, 0.3f);
		blink.FadeTime = 0.1f;
		blink.PlayOnAwake = true;
		go.SetActive (true);
		Assert.Equal (0f, image.color.a);

		Engine.Frames (10);
		Assert.Equal (0f, image.color.a);
		Engine.Frames (15);
		Assert.Equal (0.8f, image.color.a, 3);
		Engine.Frames (15);
		Assert.Equal (0f, image.color.a, 3);

		Engine.Frames (5);
		Assert.True (image.color.a > 0f);
		blink.StopBlinking ();
		Engine.Frames (60);
		Assert.Equal (0f, image.color.a, 3);
	}

	[Fact]
	public void J_InputToVariable ()
	{
		KickStarter.CreateGameEngine ();
		var logs = CaptureLog ();
		KickStarter.variablesManager.vars.Add (new GVar (8) { label = "PlayerName", type = VariableType.String, textVal = "ann" });
		GVar name = GlobalVariables.GetVariable (8);
		var go = new GameObject ("NameInput");
		go.SetActive (false);
		var input = go.AddComponent<CustomInputField> ();
		input.textComponent = new GameObject ("NameText").AddComponent<Text> ();
		// The upper-case callback changes whatever text the field receives, both text from the
		// variable and text typed into the field.
		go.AddComponent<EditUpperCaseCallback> ();
		var binding = go.AddComponent<InputToVariable> ();
		binding.VariableConnection = new VariableConnection { location = VariableLocation.Global, variableID = 8 };
		binding.CallOnEdit = go.AddComponent<CallAL> ();
		binding.CallOnEdit.ALToRun = LoggingList ("name edited");
		go.SetActive (true);
		// On the first frame the field takes the variable's "ann" as "ANN" and writes it back
		// upper-cased. This initial sync does not run CallOnEdit.
		Engine.Frame ();
		Assert.Equal ("ANN", input.text);
		Assert.Equal ("ANN", name.TextValue);
		Assert.DoesNotContain (logs, l => l.Contains ("name edited"));

		input.text = "bob";
		// A user edit flows through the callback into the variable and runs CallOnEdit.
		Engine.Frame ();
		Assert.Equal ("BOB", input.text);
		Assert.Equal ("BOB", name.TextValue);
		Assert.Contains (logs, l => l.Contains ("name edited"));

		name.TextValue = "cy";
		// After a load finishes, the field is refreshed from the variable, and the upper-case
		// callback applies again, giving "CY".
		KickStarter.eventManager.Call_OnFinishLoading ();
		Assert.Equal ("CY", input.text);
	}
}
