// Jobs of ../shared/jobs/part2.md, from its end backward.
using System;
using System.Collections.Generic;
using AC;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Xunit;

/// <summary>
/// Each test builds a small scene of KickStarter menus, inventory items and game objects, runs it
/// through Engine frames, and asserts what the part's components are expected to do.
/// </summary>
public class Part2BackTests : EngineTest
{
	[Fact]
	public void J_ExitArrow ()
	{
		KickStarter.CreateGameEngine ();
		bool cancel = false;
		// The delegate reads the captured cancel flag, so UICancel reports pressed only in frames
		// where the test has set cancel to true; every other button name stays up.
		KickStarter.playerInput.InputGetButtonDownDelegate = name => cancel && name == "UICancel";
		var arrow = MakeMenu ("ReturnArrow", MakeElement<MenuButton> ("ArrowIcon"));
		MakeMenu ("Demo");
		var inventory = MakeMenu ("Inventory");
		// The inventory gets navigationOrder 1 and the journal 2, so the journal counts as the top
		// menu whenever both are on.
		inventory.navigationOrder = 1;
		var journal = MakeMenu ("Journal");
		journal.navigationOrder = 2;
		// The controller-input component sits on the arrow's own canvas, while ExitArrowMenu goes
		// on each menu that should bring the arrow up; Demo gets none.
		arrow.canvas.gameObject.AddComponent<ExitArrowControllerInput> ();
		var inventoryArrow = inventory.canvas.gameObject.AddComponent<ExitArrowMenu> ();
		// The journal shows its own arrow sprite.
		var back = new GameObject ("Back").AddComponent<Button> ();
		back.image = back.gameObject.AddComponent<Image> ();
		back.image.sprite = MakeSprite ("BackArrow");
		// ReadStates takes its sprite states from the Back button, so when the journal is the top
		// menu the arrow is expected to show BackArrow instead of its own Arrow sprite.
		journal.canvas.gameObject.AddComponent<ExitArrowMenu> ().OverrideSpriteStates = OverrideSpriteStates.ReadStates (back);
		new GameObject ("ExitArrow").AddComponent<ExitArrowState> ();
		var button = ((MenuButton) arrow.elements[0]).uiButton;
		button.image.sprite = MakeSprite ("Arrow");
		// Item 5 is defined in the manager and then carried, so SelectItemByID(5) later has
		// something to select.
		KickStarter.inventoryManager.items.Add (new InvItem (5, "Key"));
		KickStarter.runtimeInventory.Add (5);
		Engine.Frame ();
		// No menu with an ExitArrowMenu is on yet, so the arrow stays off after the first frame.
		Assert.False (arrow.IsOn ());

		inventory.TurnOn (false);
		Assert.True (arrow.IsOn ());
		// With only the inventory open, the arrow keeps its own sprite; opening the journal above
		// it swaps in the override.
		Assert.Equal ("Arrow", button.image.sprite.name);
		journal.TurnOn (false);
		Assert.Equal ("BackArrow", button.image.sprite.name);

		// A click closes only the top menu and lets go of the item.
		KickStarter.runtimeInventory.SelectItemByID (5);
		// Invoking onClick runs the button's listeners directly, with no pointer event.
		button.onClick.Invoke ();
		Assert.False (journal.IsOn ());
		Assert.True (inventory.IsOn ());
		Assert.True (arrow.IsOn ());
		Assert.Null (KickStarter.runtimeInventory.SelectedItem);

		// HideArrow and ShowArrow on the inventory's ExitArrowMenu switch the shared arrow off and
		// on while the inventory itself stays open.
		inventoryArrow.HideArrow ();
		Assert.False (arrow.IsOn ());
		inventoryArrow.ShowArrow ();
		Assert.True (arrow.IsOn ());

		// UICancel presses the arrow.
		cancel = true;
		// One frame with cancel set is enough: the inventory, now the only arrow menu, closes and
		// the arrow with it. The flag is cleared straight after so later frames press nothing.
		Engine.Frame ();
		cancel = false;
		Assert.False (inventory.IsOn ());
		Assert.False (arrow.IsOn ());

		// The top menu listens first: still only it closes.
		journal.TurnOn (false);
		// The journal opens first and the inventory last, yet the click still closes the journal,
		// so the top is chosen by navigationOrder (2 over 1) and not by opening order.
		inventory.TurnOn (false);
		button.onClick.Invoke ();
		Assert.False (journal.IsOn ());
		Assert.True (inventory.IsOn ());
	}

	[Fact]
	public void J_Notes ()
	{
		Assert.Equal (eClue.Pyre, EnumNote.NoteFromString ("Pyre"));
		// A name with no matching note throws InvalidOperationException instead of returning a
		// default value.
		Assert.Throws<InvalidOperationException> (() => EnumNote.NoteFromString ("Nobody"));
		List<EnumNote> clues = EnumNote.GetAllNotes (eNoteType.Clue);
		Assert.Equal (38, clues.Count);
		// GetIndex finds a note by name within the given list; GetDescriptions returns display
		// text at the same indices, here with a space added.
		Assert.Equal (6, EnumNote.GetIndex (clues, "RoseTaylor"));
		Assert.Equal ("Rose Taylor", EnumNote.GetDescriptions (clues)[6]);
		// The ninth clue's Description is its bare name, so not every description is spaced text.
		Assert.Equal ("CalendarNote", clues[8].Description);
		// GetNoteType maps its two flags: (false, true) gives Task, (true, true) Contact, (false,
		// false) Clue.
		Assert.Equal (eNoteType.Task, EnumNote.GetNoteType (false, true));
		Assert.Equal (eNoteType.Contact, EnumNote.GetNoteType (true, true));
		Assert.Equal (eNoteType.Clue, EnumNote.GetNoteType (false, false));

		// The clue set saves and loads as bytes.
		var found = new Clues ();
		found.Add (eClue.Pyre);
		found.Add (eClue.RoseTaylor);
		// Pyre is added and then removed, leaving RoseTaylor in the set and Pyre on the removed
		// list.
		found.Remove (eClue.Pyre);
		var loaded = new Clues ();
		// The set and its removed list are saved as separate byte data, and each is loaded into
		// the new set by its own call.
		loaded.LoadAll (found.GetAllSaveData ());
		loaded.LoadRemoved (found.GetRemovedSaveData ());
		Assert.Equal (new[] { eClue.RoseTaylor }, loaded.All);
		Assert.True (loaded.HasNoteBeenRemoved (eClue.Pyre));
		// A removed note stays marked as removed and is not available again.
		Assert.False (loaded.IsNoteAvailable (eClue.Pyre));
	}

	[Fact]
	public void J_DragFile ()
	{
		KickStarter.CreateGameEngine ();
		// The InfoModal label starts visible and stands for a popup over the desktop.
		var modal = MakeElement<MenuLabel> ("InfoModal");
		MakeMenu ("DormLaptop", modal);
		var cursor = new GameObject ("Cursor").AddComponent<UnityUICursor> ();
		cursor.cursorRect = new GameObject ("CursorImage", typeof (RectTransform)).GetComponent<RectTransform> ();
		var template = new GameObject ("Ghost", typeof (RectTransform));
		template.AddComponent<Image> ();
		// The ghost template is an Image with a Text child; each drag is expected to place a copy
		// of it under the desktop, which is why childCount is what the test checks.
		new GameObject ("Label", typeof (RectTransform)).AddComponent<Text> ().transform.SetParent (template.transform);
		var desktop = new GameObject ("Desktop", typeof (RectTransform)).AddComponent<DragFile> ();
		desktop.DragTemplate = template;
		// useCustomDragVisuals and a 16x8 texture give the ghost something to build its sprite
		// from.
		KickStarter.inventoryManager.items.Add (new InvItem (3, "Report.txt") { tex = new Texture2D (16, 8), useCustomDragVisuals = true });
		KickStarter.runtimeInventory.Add (3);
		// The mouse sits at a fractional position, (100.4, 50.6), which the ghost is expected to
		// round to (100, 51).
		Engine.SetMouse (new Vector3 (100.4f, 50.6f, 0f));
		Engine.Frame ();

		// A popup up front blocks the drag.
		KickStarter.runtimeInventory.SelectItemByID (3);
		Engine.Frame ();
		// While the modal is visible, selecting the item makes no ghost.
		Assert.Equal (0, desktop.transform.childCount);
		// Clearing the selection and running a frame ends that attempt, so the next selection
		// starts a new drag.
		KickStarter.runtimeInventory.SetNull ();
		Engine.Frame ();

		modal.IsVisible = false;
		KickStarter.runtimeInventory.SelectItemByID (3);
		Engine.Frames (2);
		Assert.Equal (1, desktop.transform.childCount);
		var ghost = desktop.transform.GetChild (0);
		// The ghost's label takes the item's name, and its Image gets a sprite cut from the item's
		// own texture over the full 16x8 rect.
		Assert.Equal ("Report.txt", ghost.GetComponentInChildren<Text> ().text);
		Sprite sprite = ghost.GetComponent<Image> ().sprite;
		Assert.Same (KickStarter.runtimeInventory.SelectedItem.tex, sprite.texture);
		Assert.Equal (new Rect (0f, 0f, 16f, 8f), sprite.rect);
		Assert.Equal (new Vector3 (100f, 51f, 0f), ghost.localPosition);
		// The ghost follows the mouse; a whole-number position is kept as given.
		Engine.SetMouse (new Vector3 (30f, 20f, 0f));
		Engine.Frames (2);
		Assert.Equal (new Vector3 (30f, 20f, 0f), ghost.localPosition);

		KickStarter.runtimeInventory.SetNull ();
		Engine.Frame ();
		// Letting go of the item removes the ghost again.
		Assert.Equal (0, desktop.transform.childCount);
	}

	[Fact]
	public void J_DormMemory ()
	{
		KickStarter.CreateGameEngine ();
		var computer = new GameObject ("Computer");
		var vars = computer.AddComponent<Variables> ();
		// BootTimeElapsed is a Float on the computer's Variables, and the memory component reads
		// the time from it.
		var elapsed = new GVar (0) { label = "BootTimeElapsed", type = VariableType.Float };
		vars.vars.Add (elapsed);
		var memory = computer.AddComponent<DormComputerMemory> ();
		memory.ComputerVariables = vars;
		Engine.Frame ();
		// Locks: "PASS" at (0,0) for 5 seconds, "AB" at (2,0) for 1 second, then "CD" at the same
		// place with 0, which replaces AB and, by the later asserts, does not run out.
		memory.SetLockedMemoryString (0, 0, "PASS", 5f);
		memory.SetLockedMemoryString (2, 0, "AB", 1f);
		memory.SetLockedMemoryString (2, 0, "CD", 0f);
		SimulatedMemory cells = memory.Memory;
		// Elapsed goes 1 to 5, one frame each, so the noise gets five updates while PASS is still
		// locked.
		for (int t = 1; t <= 5; t++)
		{
			elapsed.FloatValue = t;
			Engine.Frame ();
		}
		Assert.Equal ('P', cells.GetValue (0, 0));
		// The locked cells hold the string: 'P' at (0,0) and 'S' at (0,3), the last letter of
		// PASS.
		Assert.Equal ('S', cells.GetValue (0, 3));
		int changed = 0;
		// Counting from flat index 4, past the four PASS cells, at least 20 cells must have been
		// changed from zero by the noise.
		for (int i = 4; i < SimulatedMemory.MemorySize; i++)
		{
			if (cells.GetValue (i) != 0) changed++;
		}
		Assert.InRange (changed, 20, SimulatedMemory.MemorySize);

		// Five seconds on the lock ends; the lock that never ends keeps the shared cells.
		elapsed.FloatValue = 6f;
		Engine.Frame ();
		cells.SetMemory (0, 0, 1);
		Assert.Equal (1, cells.GetValue (0, 0));
		cells.SetMemory (2, 0, 1);
		Assert.Equal ('C', cells.GetValue (2, 0));

		// A reset starts the same seeded noise again.
		var before = new SimulatedMemory ();
		// The copy keeps the memory as it was, so the run after the reset can be compared cell by
		// cell.
		before.CopyState (cells);
		memory.Reset ();
		// Right after Reset, cell 40 is back to zero.
		Assert.Equal (0, memory.Memory.GetValue (40));
		Engine.Frame ();
		// Elapsed is still 6, so one frame after the reset must bring every cell from 36 up back
		// to the copied value.
		for (int i = 36; i < SimulatedMemory.MemorySize; i++)
		{
			Assert.Equal (before.GetValue (i), memory.Memory.GetValue (i));
		}
	}

	[Fact]
	public void J_DisableFoliage ()
	{
		var bush = new GameObject ("Bush");
		var leaves = new GameObject ("Leaves").AddComponent<SpriteRenderer> ();
		leaves.transform.SetParent (bush.transform);
		var sway = new Material (Shader.Find ("Custom/Sway"));
		leaves.sharedMaterial = sway;
		var petals = new GameObject ("Petals").AddComponent<ParticleSystem> ();
		petals.transform.SetParent (bush.transform);
		// DisableFoliage sits on the parent, and the leaves and petals are its children.
		bush.AddComponent<DisableFoliage> ();
		Engine.Frames (2);

		// Animated foliage is on: the sway material and the particles stay.
		Assert.Same (sway, leaves.sharedMaterial);
		Assert.True (petals.gameObject.activeSelf);
	}

	[Fact]
	public void J_DesktopUI ()
	{
		KickStarter.CreateGameEngine ();
		// The EventSystem gives the desktop program a selection to react to.
		var events = new GameObject ("EventSystem").AddComponent<EventSystem> ();
		var icon = new GameObject ("Notepad");
		var image = icon.AddComponent<Image> ();
		// The starting colour is set so the test can check that it comes back after deselection.
		image.color = new Color (0.2f, 0.4f, 0.6f, 1f);
		var outline = icon.AddComponent<OutlineThick> ();
		var program = icon.AddComponent<DesktopProgram> ();
		program.Image = image;
		program.TextOutline = outline;
		Engine.Frame ();
		// Nothing is selected yet, so the outline stays off.
		Assert.False (outline.enabled);

		events.SetSelectedGameObject (icon);
		Engine.Frame ();
		// When selected, the icon turns 255, 220, 126 and the outline comes on; the cast to
		// Color32 compares whole bytes.
		Assert.Equal (new Color32 (255, 220, 126, 255), (Color32) image.color);
		Assert.True (outline.enabled);
		events.SetSelectedGameObject (null);
		Engine.Frame ();
		// When deselected, the original colour comes back exactly and the outline goes off.
		Assert.Equal (new Color (0.2f, 0.4f, 0.6f, 1f), image.color);
		Assert.False (outline.enabled);

		// A BIOS option steps through its list on Up/Down and on a press.
		var boot = new GameObject ("BootOrder");
		// The object stays inactive while the option and its data are set up, so its startup sees
		// the three texts and the SelectedIndex variable.
		boot.SetActive (false);
		var option = boot.AddComponent<BIOSListIterableOption> ();
		foreach (string device in new[] { "Floppy", "Hard disk", "CD-ROM" })
		{
			// TranslationTexts, Variables and Text are fetched here without being added, so they
			// come with the BIOS option component.
			boot.GetComponent<TranslationTexts> ().Translated.Add (new TranslatedText { Text = device });
		}
		boot.GetComponent<Variables> ().vars.Add (new GVar (0) { label = "SelectedIndex", type = VariableType.Integer, val = 2 });
		boot.SetActive (true);
		Engine.Frame ();
		var text = boot.GetComponent<Text> ();
		// SelectedIndex 2 shows the third entry, CD-ROM.
		Assert.Equal ("CD-ROM", text.text);
		// Up from the last entry wraps round to index 0, Floppy, and writes 0 back to
		// SelectedIndex.
		option.OnMove (new AxisEventData (events) { moveDir = MoveDirection.Up });
		Assert.Equal ("Floppy", text.text);
		Assert.Equal (0, boot.GetComponent<Variables> ().GetVariable ("SelectedIndex").IntegerValue);
		// Left is not one of the directions the option steps on, so the text stays Floppy.
		option.OnMove (new AxisEventData (events) { moveDir = MoveDirection.Left });
		Assert.Equal ("Floppy", text.text);
		// A left press steps from index 0 to 1, Hard disk.
		option.OnPointerDown (new PointerEventData (events) { button = PointerEventData.InputButton.Left });
		Assert.Equal ("Hard disk", text.text);
	}

	/// <summary>
	/// Press holds all the given keys for one frame and releases them after it, so a Ctrl chord is
	/// seen in a single frame and the next Press starts from keys up.
	/// </summary>
	static void Press (params KeyCode[] keys)
	{
		foreach (KeyCode key in keys) Engine.SetKey (key, true);
		Engine.Frame ();
		foreach (KeyCode key in keys) Engine.SetKey (key, false);
	}

	[Fact]
	public void J_DebugKeys ()
	{
		KickStarter.CreateGameEngine ();
		// IsInvDisabled and IsInvInvisible are the global Booleans that the hide-UI key sets and
		// holds.
		KickStarter.variablesManager.vars.Add (new GVar (0) { label = "IsInvDisabled", type = VariableType.Boolean });
		KickStarter.variablesManager.vars.Add (new GVar (1) { label = "IsInvInvisible", type = VariableType.Boolean });
		var debugMenu = MakeMenu ("Debug");
		var locations = MakeMenu ("Locations");
		var invButton = MakeElement<MenuButton> ("InvButton");
		MakeMenu ("InGame", invButton);
		MakeMenu ("Inventory");
		KickStarter.inventoryManager.items.Add (new InvItem (1, "Key"));
		KickStarter.inventoryManager.items.Add (new InvItem (2, "Map"));
		bool debugMode = false;
		// DebugMode reports pressed only while debugMode is true.
		KickStarter.playerInput.InputGetButtonDownDelegate = name => debugMode && name == "DebugMode";
		var kathy = new GameObject ("Kathy").AddComponent<Player> ();
		var console = new GameObject ("Console");
		new GameObject ("DebugKeys").AddComponent<DebugKeys> ().Console = console;
		// Locations is on, so the hide-UI key has a menu to close.
		locations.TurnOn (false);
		Engine.Frame ();

		// Outside a debug build the keys do nothing.
		Press (KeyCode.LeftControl, KeyCode.T);
		// Language stays 0 because isDebugBuild is still false.
		Assert.Equal (0, Options.GetLanguage ());
		Debug.isDebugBuild = true;

		// Ctrl+T cycles the language 1, 2 and back to 1, never returning to 0; T without Ctrl does
		// nothing.
		Press (KeyCode.LeftControl, KeyCode.T);
		Assert.Equal (1, Options.GetLanguage ());
		Press (KeyCode.LeftControl, KeyCode.T);
		Assert.Equal (2, Options.GetLanguage ());
		Press (KeyCode.LeftControl, KeyCode.T);
		Assert.Equal (1, Options.GetLanguage ());
		Press (KeyCode.T);
		Assert.Equal (1, Options.GetLanguage ());

		Press (KeyCode.LeftControl, KeyCode.C);
		Engine.Frame ();
		// Ctrl+C and one more frame leave the Console object active.
		Assert.True (console.activeSelf);
		Press (KeyCode.LeftControl, KeyCode.M);
		// Ctrl+M turns on UseCurve for the Player.
		Assert.True (kathy.UseCurve);

		// Hiding the UI holds the inventory disabled and invisible.
		Press (KeyCode.LeftControl, KeyCode.U);
		// Ctrl+U closes Locations, hides the InGame inventory button and turns the cursor system
		// off.
		Assert.False (locations.IsOn ());
		Assert.False (invButton.IsVisible);
		Assert.False (KickStarter.stateHandler.GetCursorSystem ());
		// The flag is cleared by hand and is set again after one frame, so the hidden state is
		// applied every frame and not just when the key is pressed.
		GlobalVariables.GetVariable ("IsInvDisabled").BooleanValue = false;
		Engine.Frame ();
		Assert.True (GlobalVariables.GetVariable ("IsInvDisabled").BooleanValue);
		Assert.True (GlobalVariables.GetVariable ("IsInvInvisible").BooleanValue);
		// A second Ctrl+U enables the inventory and the cursor again, but Locations stays closed.
		Press (KeyCode.LeftControl, KeyCode.U);
		Assert.False (GlobalVariables.GetVariable ("IsInvDisabled").BooleanValue);
		Assert.True (KickStarter.stateHandler.GetCursorSystem ());
		Assert.False (locations.IsOn ());

		debugMode = true;
		// Each frame with DebugMode down toggles the Debug menu: on after the first, off after the
		// second.
		Engine.Frame ();
		Assert.True (debugMenu.IsOn ());
		Engine.Frame ();
		debugMode = false;
		Assert.False (debugMenu.IsOn ());

		// F6 gives the player both defined items, 1 and 2.
		Press (KeyCode.F6);
		Assert.True (KickStarter.runtimeInventory.IsCarryingItem (1));
		Assert.True (KickStarter.runtimeInventory.IsCarryingItem (2));
	}

	[Fact]
	public void J_InputField ()
	{
		KickStarter.CreateGameEngine ();
		var events = new GameObject ("EventSystem").AddComponent<EventSystem> ();
		new GameObject ("Input").AddComponent<RewiredInputListener> ();
		var keyboardMenu = MakeMenu ("VirtualKeyboard");
		new GameObject ("Keyboards").AddComponent<VirtualKeyboardSwitcher> ().transform.SetParent (keyboardMenu.canvas.transform);
		// "ann" is the value the field loads from PlayerName when it wakes.
		var name = new GVar (0) { label = "PlayerName", type = VariableType.String, textVal = "ann" };
		KickStarter.variablesManager.vars.Add (name);
		var fieldObject = new GameObject ("NameField", typeof (RectTransform));
		// The field stays inactive until its text component, upper-case hook and variable link are
		// set, so it wakes with all of them.
		fieldObject.SetActive (false);
		var field = fieldObject.AddComponent<CustomInputField> ();
		field.textComponent = new GameObject ("Text", typeof (RectTransform)).AddComponent<Text> ();
		field.textComponent.transform.SetParent (fieldObject.transform);
		fieldObject.AddComponent<EditUpperCaseCallback> ();
		var toVariable = fieldObject.AddComponent<InputToVariable> ();
		// variableID 0 is the PlayerName global added above.
		toVariable.VariableConnection = new VariableConnection { location = VariableLocation.Global, variableID = 0 };
		// edited counts how often the OnEdit call runs.
		toVariable.CallOnEdit = MakeCall ("OnEdit", out Count edited);
		fieldObject.SetActive (true);
		Engine.Frame ();
		// Loading the variable goes through the hook too, without the edit call.
		Assert.Equal ("ANN", field.text);
		Assert.Equal (0, edited.Runs);

		// A key typed into the focused field is added at the end, upper-cased, and edits the variable.
		events.SetSelectedGameObject (fieldObject);
		// Two frames pass after the selection before the field reports focused.
		Engine.Frames (2);
		Assert.True (field.isFocused);
		// Press holds X for one frame; the extra frame after it lets the field take the key in.
		Press (KeyCode.X);
		Engine.Frame ();
		Assert.Equal ("ANNX", field.text);
		Assert.Equal ("ANNX", GlobalVariables.GetVariable (0).TextValue);
		Assert.Equal (1, edited.Runs);

		// With a controller, InteractionA opens the on-screen keyboard; its closing hands the text on once more and gives the exit arrow back.
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		// In controller mode, holding InteractionA for two frames opens VirtualKeyboard and sets
		// overrideExitArrow.
		Engine.SetAction ("InteractionA", true);
		Engine.Frames (2);
		Assert.True (keyboardMenu.IsOn ());
		Assert.True (PlayerMenus.overrideExitArrow);
		// Closing the keyboard menu clears the override, ends the virtual keyboard state and runs
		// OnEdit a second time.
		keyboardMenu.TurnOff (false);
		Engine.Frame ();
		Assert.False (PlayerMenus.overrideExitArrow);
		Assert.False (field.IsShowingVirtualKeyboard);
		Assert.Equal (2, edited.Runs);
	}

	[Fact]
	public void J_CanvasScaler ()
	{
		Engine.SetScreen (3840, 1080);
		var camera = new GameObject ("CamRender").AddComponent<Camera> ();
		// The camera covers the full width and half the height of the 3840x1080 screen.
		camera.rect = new Rect (0f, 0f, 1f, 0.5f);
		var canvas = new GameObject ("UI", typeof (RectTransform)).AddComponent<Canvas> ();
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = camera;
		var scaler = canvas.gameObject.AddComponent<CustomCanvasScaler> ();
		scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
		scaler.referenceResolution = new Vector2 (1920f, 1080f);
		scaler.matchWidthOrHeight = 0.5f;
		Engine.Frame ();
		// The camera's 3840x540, not the screen, is measured.
		Assert.Equal (1f, canvas.scaleFactor, 3);
		canvas.worldCamera = null;
		Engine.Frame ();
		// With no camera the whole 3840x1080 screen is used: lerp(1, 0, 0.5) = 0.5, and 2 to the
		// 0.5 is about 1.414.
		Assert.Equal (1.414f, canvas.scaleFactor, 3);

		canvas.worldCamera = camera;
		// A third of the width gives a 1280x1080 viewport.
		camera.rect = new Rect (0f, 0f, 1f / 3f, 1f);
		scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
		Engine.Frame ();
		// Expand takes the smaller ratio: min(1280/1920, 1080/1080) = 0.667.
		Assert.Equal (0.667f, canvas.scaleFactor, 3);
		scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Shrink;
		Engine.Frame ();
		// Shrink takes the larger ratio: max(0.667, 1) = 1.
		Assert.Equal (1f, canvas.scaleFactor, 3);
	}

	[Fact]
	public void J_PixelSnapChild ()
	{
		var parent = new GameObject ("Kathy");
		parent.transform.position = new Vector3 (0.13f, 0f, 0f);
		parent.transform.localScale = new Vector3 (2f, 2f, 1f);
		var hat = new GameObject ("Hat");
		hat.transform.SetParent (parent.transform);
		// The hat's world x is 0.13 + 2 * 1 = 2.13, with the parent's scale applied to the local
		// offset.
		hat.transform.localPosition = new Vector3 (1f, 0f, 0.5f);
		hat.AddComponent<ChildSnapToPixelGrid> ();
		parent.AddComponent<ParentSnapToPixelGrid> ();
		// Running three frames shows the snapped position does not drift from frame to frame.
		Engine.Frames (3);
		// (2.13, 0) on a 20-pixels-a-unit grid, the same each frame.
		Assert.Equal (2.15f, hat.transform.position.x, 4);
		Assert.Equal (0f, hat.transform.position.y, 4);

		parent.transform.position = new Vector3 (0.51f, 0.26f, 0f);
		Engine.Frame ();
		// x: 0.51 + 2 = 2.51, 2.51 * 20 = 50.2, rounded to 50, gives 2.5; y: 0.26 * 20 = 5.2,
		// rounded to 5, gives 0.25.
		Assert.Equal (2.5f, hat.transform.position.x, 4);
		Assert.Equal (0.25f, hat.transform.position.y, 4);
	}

	[Fact]
	public void J_CursorUI ()
	{
		KickStarter.CreateGameEngine ();
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		// The test starts in controller mode with the Rewired listener, so the pointer image is
		// off after the first frame.
		new GameObject ("Input").AddComponent<RewiredInputListener> ();
		var pointer = new GameObject ("Pointer").AddComponent<CursorInputImageOnly> ().GetComponent<Image> ();
		var labelMenu = MakeMenu ("CursorLabel");
		new GameObject ("Label").AddComponent<CursorLabel> ().canvas = labelMenu.canvas;
		KickStarter.inventoryManager.items.Add (new InvItem (4, "Photo"));
		KickStarter.runtimeInventory.Add (4);
		labelMenu.TurnOn (false);
		Engine.Frame ();
		Assert.False (pointer.enabled);

		// A Click action from a mouse controller switches the input method to MouseAndKeyboard and
		// shows the pointer.
		Engine.SetAction ("Click", true, Rewired.ControllerType.Mouse);
		Engine.Frame ();
		Assert.Equal (InputMethod.MouseAndKeyboard, KickStarter.settingsManager.inputMethod);
		Assert.True (pointer.enabled);

		// Dragging an item takes the cursor label off, once per drag.
		KickStarter.runtimeInventory.SelectItemByID (4);
		Engine.Frame ();
		// Selecting the item takes the label menu off.
		Assert.False (labelMenu.IsOn ());
		// Turned back on during the same drag, the label stays on.
		labelMenu.TurnOn (false);
		Engine.Frame ();
		Assert.True (labelMenu.IsOn ());
		KickStarter.runtimeInventory.SetNull ();
		Engine.Frame ();
		// After SetNull and a frame the drag is over, so a new selection takes the label off
		// again.
		KickStarter.runtimeInventory.SelectItemByID (4);
		Engine.Frame ();
		Assert.False (labelMenu.IsOn ());
	}

	[Fact]
	public void J_ButtonIcon ()
	{
		KickStarter.CreateGameEngine ();
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		new GameObject ("Input").AddComponent<RewiredInputListener> ();
		// The connected controller's name and GUID pick the Playstation set, so the A glyph is
		// Cross.
		Engine.ConnectJoystick ("Wireless Controller", new Guid ("cd9718bf-a87a-44bc-8716-60a0def28a9f"));
		var images = ScriptableObject.CreateInstance<ControllerButtonImages> ();
		images.ControllerImages = new List<ButtonImages>
		{
			new ButtonImages { ControllerType = "Xbox", AButton = MakeSprite ("XboxA") },
			new ButtonImages { ControllerType = "Playstation", AButton = MakeSprite ("Cross") },
		};
		var pause = MakeMenu ("Pause");
		var parent = new GameObject ("Use", typeof (RectTransform));
		var parentButton = parent.AddComponent<Button> ();
		var glyph = new GameObject ("Glyph", typeof (RectTransform));
		glyph.transform.SetParent (parent.transform);
		glyph.SetActive (false);
		var image = glyph.AddComponent<Image> ();
		var icon = glyph.AddComponent<ControllerButtonIcon> ();
		icon.Button = ControllerButton.A;
		icon.ButtonImages = images;
		// CoveringMenu names the menu that hides the glyph while it is on.
		icon.CoveringMenu = "Pause";
		icon.connectedText = new GameObject ("Hint").AddComponent<Text> ();
		glyph.SetActive (true);
		Engine.Frame ();
		Assert.Equal ("Cross", image.sprite.name);
		Assert.Equal (new Vector2 (4f, 4f), image.rectTransform.sizeDelta);
		Assert.True (image.enabled);

		pause.TurnOn (false);
		Engine.Frame ();
		// With Pause on, both the glyph image and its connectedText are hidden; turning Pause off
		// brings the image back.
		Assert.False (image.enabled);
		Assert.False (icon.connectedText.enabled);
		pause.TurnOff (false);
		Engine.Frame ();
		Assert.True (image.enabled);

		// Faded to half in a cutscene and while its button is not interactable.
		KickStarter.stateHandler.StartCutscene ();
		// The alpha changes as soon as the cutscene starts and ends, without waiting for a frame.
		Assert.Equal (0.5f, image.color.a);
		KickStarter.stateHandler.EndCutscene ();
		Assert.Equal (1f, image.color.a);
		parentButton.interactable = false;
		Engine.Frame ();
		// A non-interactable parent button fades the glyph to 0.5 after a frame.
		Assert.Equal (0.5f, image.color.a);
		// OverrideAlpha sets 0.8, which holds once the button is interactable again.
		icon.OverrideAlpha (0.8f);
		parentButton.interactable = true;
		Engine.Frame ();
		Assert.Equal (0.8f, image.color.a);

		// The mouse hides it and makes the Xbox set current.
		Engine.SetAction ("Click", true, Rewired.ControllerType.Mouse);
		Engine.Frame ();
		Assert.False (image.enabled);
		// A mouse Click hides the glyph and makes the Xbox A sprite current.
		Assert.Equal ("XboxA", image.sprite.name);
	}

	/// <summary>
	/// Arguments come in pairs: each even index is a key and the next one its text.
	/// </summary>
	static TranslationTexts Texts (string name, params string[] keyAndText)
	{
		var texts = new GameObject (name).AddComponent<TranslationTexts> ();
		for (int i = 0; i < keyAndText.Length; i += 2)
		{
			texts.Translated.Add (new TranslatedText { OptionalKey = keyAndText[i], Text = keyAndText[i + 1] });
		}
		return texts;
	}

	[Fact]
	public void J_ComputerSearch ()
	{
		KickStarter.CreateGameEngine ();
		var log = new List<string> ();
		// Log messages are gathered as "Type: text" so the missing-key error can be looked for.
		Application.logMessageReceived += (text, stack, type) => log.Add (type + ": " + text);
		var results = ScriptableObject.CreateInstance<MenuSlotCollection> ();
		results.title = "SearchResults";
		results.isClickable = true;
		results.numSlots = 3;
		results.uiSlots = new UISlot[3];
		var resultsParent = new GameObject ("Results", typeof (RectTransform));
		var lines = new SearchLineInfo[3];
		for (int i = 0; i < 3; i++)
		{
			var line = new GameObject ("Result" + i, typeof (RectTransform));
			line.transform.SetParent (resultsParent.transform);
			var styling = line.AddComponent<SelectionStyling> ();
			styling.button = line.AddComponent<Button> ();
			styling.background = line.AddComponent<Image> ();
			lines[i] = line.AddComponent<SearchLineInfo> ();
			lines[i].Text = new GameObject ("Title").AddComponent<Text> ();
			// Each of the three slots wraps one result line's button, in the same order as lines.
			results.uiSlots[i] = new UISlot { uiButton = styling.button };
		}
		var noResults = MakeElement<MenuLabel> ("NoResultsContainer");
		var info = MakeElement<MenuLabel> ("SearchInfo");
		// The LibraryComputer menu is on, holding the input, the no-results label, the info label
		// and the results.
		MakeMenu ("LibraryComputer", MakeElement<MenuInput> ("Input"), noResults, info, results).TurnOn (false);
		var variables = new GameObject ("ComputerVariables").AddComponent<Variables> ();
		variables.vars.Add (new GVar (0) { label = "SearchTerm", type = VariableType.String });
		variables.vars.Add (new GVar (1) { label = "ConfirmedSearchTerm", type = VariableType.String });
		variables.vars.Add (new GVar (2) { label = "SelectedResult", type = VariableType.Integer });
		var scroll = new GameObject ("ResultsScroll").AddComponent<CustomScrollRect> ();
		var selection = AddInactive<SearchResultSelection> ("Selection");
		selection.Variables = variables;
		// ResultTexts holds the info text shown for a chosen result, under the keys Obituary and
		// Garden.
		selection.ResultTexts = Texts ("Infos", "Obituary", "Rose Taylor, died 1988", "Garden", "The rose garden");
		selection.ResultsScrollRect = scroll;
		selection.InfoScrollRect = new GameObject ("InfoScroll").AddComponent<CustomScrollRect> ();
		var search = AddInactive<ComputerSearch> ("Search");
		search.SearchText = new GameObject ("Typed").AddComponent<Text> ();
		// Keywords are key and word pairs: Obituary appears twice with different words, and Ghost
		// has no title in SearchResults.
		search.SearchKeywords = Texts ("Keywords", "Obituary", "rose", "Ghost", "rose", "Garden", "Rose", "Obituary", "taylor");
		search.SearchResults = Texts ("Titles", "Obituary", "x", "Garden", "y");
		search.ResultsParent = resultsParent;
		search.ResultsScrollRect = scroll;
		search.Variables = variables;
		search.Selection = selection;
		selection.gameObject.SetActive (true);
		// Selection and search were built inactive and are switched on only after their fields are
		// set.
		search.gameObject.SetActive (true);
		Engine.Frame ();

		// One line per key found, in order; a key with no result text is logged and left out.
		search.SearchText.text = " ROSE ";
		search.UserPerformedSearch ();
		Assert.Equal (new[] { true, false, true }, Array.ConvertAll (lines, l => l.gameObject.activeSelf));
		Assert.Equal ("Obituary", lines[0].Text.text);
		Assert.Equal ("Garden", lines[2].Text.text);
		Assert.Contains (log, l => l.StartsWith ("Error: No search line text found for key: Ghost"));
		// The confirmed term is stored just as typed, spaces included, and the new search resets
		// SelectedResult to -1.
		Assert.Equal (" ROSE ", variables.GetVariable ("ConfirmedSearchTerm").TextValue);
		Assert.False (noResults.IsVisible);
		// With results the scrollbar is Permanent; with none it auto-hides and the no-results
		// label shows.
		Assert.Equal (ScrollRect.ScrollbarVisibility.Permanent, scroll.verticalScrollbarVisibility);
		Assert.Equal (-1, variables.GetVariable ("SelectedResult").IntegerValue);

		search.SearchText.text = "tulip";
		search.UserPerformedSearch ();
		Assert.All (lines, l => Assert.False (l.gameObject.activeSelf));
		Assert.True (noResults.IsVisible);
		Assert.Equal (ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport, scroll.verticalScrollbarVisibility);

		// A saved search comes back with its selected result.
		variables.GetVariable ("SearchTerm").SetStringValue ("rose");
		variables.GetVariable ("ConfirmedSearchTerm").SetStringValue ("rose");
		variables.GetVariable ("SelectedResult").SetValue (2, SetVarMethod.SetValue);
		// LoadSavedSearch puts the saved term back in the text, shows the results again and keeps
		// result 2, whose key Garden gives the info text.
		search.LoadSavedSearch ();
		Assert.Equal ("rose", search.SearchText.text);
		Assert.True (lines[2].gameObject.activeSelf);
		Assert.Equal ("The rose garden", info.label);
		Assert.Equal (2, variables.GetVariable ("SelectedResult").IntegerValue);
	}

	[Fact]
	public void J_ControllerAim ()
	{
		KickStarter.CreateGameEngine ();
		Engine.Frame ();
		// The stick has a radial dead zone of 0.2.
		Engine.SetActionAxis ("CursorHorizontal", 0.1f);
		Engine.SetActionAxis ("CursorVertical", 0.1f);
		Assert.Equal (Vector2.zero, ControllerAiming.GetAim ());
		Engine.SetActionAxis ("CursorVertical", -0.2f);
		Assert.Equal (new Vector2 (0.1f, -0.2f), ControllerAiming.GetAim ());

		// Menu hotspots are kept once each, until the last one leaves.
		new GameObject ("Highlights").AddComponent<HotspotHighlightsSwitcher> ();
		var menu = MakeMenu ("Map");
		var station = new GameObject ("Station").AddComponent<Hotspot> ();
		var harbour = new GameObject ("Harbour").AddComponent<Hotspot> ();
		try
		{
			ControllerAiming.RegisterMenuHotspot (station, menu.canvas);
			// Station is registered twice and harbour once, yet a single unregister of station is
			// enough to drop it.
			ControllerAiming.RegisterMenuHotspot (station, menu.canvas);
			ControllerAiming.RegisterMenuHotspot (harbour, menu.canvas);
			Assert.True (ControllerAiming.IsDisplayingMenuHotspots ());
			ControllerAiming.UnRegisterMenuHotspot (station);
			Assert.True (ControllerAiming.IsDisplayingMenuHotspots ());
			ControllerAiming.UnRegisterMenuHotspot (harbour);
			Assert.False (ControllerAiming.IsDisplayingMenuHotspots ());
		}
		finally
		{
			// The finally block clears the shared registrations even if an assert fails, so later
			// tests start with none.
			ControllerAiming.UnregisterAllHotspots ();
		}
	}

	/// <summary>
	/// Builds a hotspot at (x, y) with one use interaction and one inventory interaction for item
	/// 7, each running a Count action in the background; used and given report which of the two
	/// ran.
	/// </summary>
	static Hotspot MakeAimHotspot (string name, float x, float y, out Count used, out Count given)
	{
		var hotspot = new GameObject (name).AddComponent<Hotspot> ();
		hotspot.transform.position = new Vector3 (x, y, 0f);
		hotspot.highlight = hotspot.gameObject.AddComponent<Highlight> ();
		var use = new GameObject (name + "Use").AddComponent<Interaction> ();
		use.actionListType = ActionListType.RunInBackground;
		used = ScriptableObject.CreateInstance<Count> ();
		use.actions.Add (used);
		hotspot.useButtons.Add (new AC.Button { interaction = use });
		var give = new GameObject (name + "Give").AddComponent<Interaction> ();
		give.actionListType = ActionListType.RunInBackground;
		given = ScriptableObject.CreateInstance<Count> ();
		give.actions.Add (given);
		hotspot.invButtons.Add (new AC.Button { interaction = give, invID = 7 });
		return hotspot;
	}

	[Fact]
	public void J_ControllerAim_StickPicksAndUsesAHotspot ()
	{
		KickStarter.CreateGameEngine ();
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		bool interact = false;
		// InteractionA reports pressed only while interact is true.
		KickStarter.playerInput.InputGetButtonDownDelegate = name => interact && name == "InteractionA";
		new GameObject ("GameEngine").AddComponent<Notebook> ();
		new GameObject ("Highlights").AddComponent<HotspotHighlightsSwitcher> ();
		var aimMenu = MakeMenu ("ControllerAim");
		var aim = new GameObject ("Aim", typeof (RectTransform));
		aim.transform.SetParent (aimMenu.canvas.transform);
		var components = aim.AddComponent<AimComponents> ();
		components.AimParent = aim;
		components.Text = new GameObject ("AimText").AddComponent<Text> ();
		components.DeadzonePoint = new GameObject ("Deadzone").transform;
		components.DeadzonePoint.localPosition = new Vector3 (0f, 20f, 0f);
		var arrowObject = new GameObject ("Arrow", typeof (RectTransform));
		arrowObject.transform.SetParent (aim.transform);
		var arrowImage = arrowObject.AddComponent<Image> ();
		var arrow = arrowObject.AddComponent<ArrowRotation> ();
		components.ArrowRotation = arrow;
		// 36 sprites, so each covers 10 degrees of arrow direction.
		for (int i = 0; i < 36; i++) arrow.rotationSprites.Add (MakeSprite ("Arrow" + i));
		var player = new GameObject ("Kathy").AddComponent<Player> ();
		var detector = new GameObject ("Detector").AddComponent<DetectHotspots> ();
		detector.transform.SetParent (player.transform);
		// A 10x10 box round the player reaches all three hotspots.
		detector.gameObject.AddComponent<BoxCollider2D> ().size = new Vector2 (10f, 10f);
		player.hotspotDetector = detector;
		var right = MakeAimHotspot ("Door", 3f, 0.5f, out Count doorUsed, out Count doorGiven);
		// Mat sits 0.5 from the player, close enough to fall in the dead zone, while Door and Desk
		// lie 3 away on either side.
		MakeAimHotspot ("Mat", 0.5f, 0f, out Count matUsed, out _);
		var left = MakeAimHotspot ("Desk", -3f, 0f, out Count deskUsed, out Count deskGiven);
		var aiming = new GameObject ("Aiming").AddComponent<ControllerAiming> ();
		aiming.MinSliceSizeInDegrees = 30f;
		aiming.MaxDistanceInDegrees = 60f;
		// The aim menu's canvas is up when Start looks for its components.
		aimMenu.TurnOn (false);
		Engine.SetActionAxis ("CursorHorizontal", 1f);
		Engine.Frame ();
		// A stick held fully right picks sprite 9, that is 90 degrees over 10 degrees a sprite.
		Assert.Same (arrow.rotationSprites[9], arrowImage.sprite);

		// InteractionA uses the hotspot aimed at; the one inside the dead zone is passed over.
		interact = true;
		Engine.Frame ();
		interact = false;
		Assert.Equal (1, doorUsed.Runs);
		// The Door interaction ran once; the nearer Mat's did not run.
		Assert.Equal (0, matUsed.Runs);

		// With an item held, the item is used on it.
		KickStarter.inventoryManager.items.Add (new InvItem (7, "Key"));
		KickStarter.runtimeInventory.Add (7);
		KickStarter.runtimeInventory.SelectItemByID (7);
		Engine.SetActionAxis ("CursorHorizontal", -1f);
		Engine.Frame ();
		// A stick held fully left picks sprite 27, that is 270 over 10.
		Assert.Same (arrow.rotationSprites[27], arrowImage.sprite);
		interact = true;
		Engine.Frame ();
		interact = false;
		Assert.Equal (1, deskGiven.Runs);
		// With item 7 held, Desk runs its inventory interaction and not its use interaction.
		Assert.Equal (0, deskUsed.Runs);

		KickStarter.settingsManager.inputMethod = InputMethod.MouseAndKeyboard;
		Engine.Frame ();
		// After switching back to mouse input, the aim menu is off.
		Assert.False (aimMenu.IsOn ());
	}

	[Fact]
	public void J_FootstepAnim ()
	{
		var data = ScriptableObject.CreateInstance<FootstepAnimationsData> ();
		// No clips: no footstep is spawned (no pool is asked for).
		var feet = new GameObject ("Kathy").AddComponent<CharacterFootstepAnimations> ();
		// With no AnimationsData, and then with data holding no clips, PlayFootstep returns
		// without spawning.
		feet.PlayFootstep (Vector3.zero);
		feet.AnimationsData = data;
		feet.PlayFootstep (Vector3.zero);

		// A pooled footstep plays the data's clips, never the same one twice running, in its colour and mask mode.
		data.Animations = new[] { Engine.Clip ("StepA", 0.5f), Engine.Clip ("StepB", 0.5f) };
		data.Color = new Color (0.5f, 0.4f, 0.3f, 0.8f);
		data.MaskInteraction = SpriteMaskInteraction.VisibleInsideMask;
		var step = new GameObject ("Footstep").AddComponent<PlayFootstepAnimation> ();
		step.SpriteRenderer = step.gameObject.AddComponent<SpriteRenderer> ();
		step.SpriteAnim = step.gameObject.AddComponent<PowerTools.SpriteAnim> ();
		var played = new List<string> ();
		for (int i = 0; i < 3; i++)
		{
			step.Play (data);
			played.Add (step.SpriteAnim.CurrentClip.name);
		}
		// Three plays in a row on the same object give B, A, B, so no clip repeats straight after
		// itself.
		Assert.Equal (new[] { "StepB", "StepA", "StepB" }, played);
		Assert.Equal (new Color (0.5f, 0.4f, 0.3f, 0.8f), step.SpriteRenderer.color);
		Assert.Equal (SpriteMaskInteraction.VisibleInsideMask, step.SpriteRenderer.maskInteraction);
		// Right after a play the footstep is not complete; 40 frames are enough for the 0.5 second
		// clip to finish.
		Assert.False (step.IsComplete ());
		Engine.Frames (40);
		Assert.True (step.IsComplete ());
	}
}
