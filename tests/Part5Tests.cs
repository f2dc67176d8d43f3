// Jobs of ../shared/jobs/part5.md.
using System.Collections.Generic;
using System.Reflection;
using AC;
using Button = UnityEngine.UI.Button;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class Part5Tests : EngineTest
{
	/// <summary>
	/// SetLockedMemory stores a string as character codes, and its cells stay locked until
	/// UnlockMemory releases them. CopyState is what makes a fresh instance compare equal through
	/// MemoryEquals.
	/// </summary>
	[Fact]
	public void J_SimulatedMemory ()
	{
		var memory = new SimulatedMemory ();
		// Writes "AB" as locked cells starting at (0, 0). The second character 'B' lands at offset
		// 1 and reads back as its character code 66.
		memory.SetLockedMemory (0, 0, "AB");
		Assert.Equal (66, memory.GetValue (0, 1));

		// The write targets a locked cell, so it is expected to be ignored. Here the one-argument
		// GetValue (1) reads the same cell as (0, 1).
		memory.SetMemory (0, 1, 7);
		Assert.Equal (66, memory.GetValue (1));
		// Unlocking two cells from (0, 0) covers both characters, so the repeated write of 7 now
		// takes effect.
		memory.UnlockMemory (0, 0, 2);
		memory.SetMemory (0, 1, 7);
		Assert.Equal (7, memory.GetValue (0, 1));

		var copy = new SimulatedMemory ();
		// A fresh instance differs from one holding written cells. Only after CopyState does
		// MemoryEquals report a match.
		Assert.False (copy.MemoryEquals (memory));
		copy.CopyState (memory);
		Assert.True (copy.MemoryEquals (memory));
	}

	/// <summary>
	/// Reading an unset index returns -1. As the next check shows, that read also grows
	/// translationIDs to four entries, so indices 0 to 3 exist. HasTranslation stays false until
	/// SetTranslation stores an ID for that index.
	/// </summary>
	[Fact]
	public void J_TranslationIDs ()
	{
		var ids = ScriptableObject.CreateInstance<TranslationIDs> ();
		Assert.Equal (-1, ids.GetTranslation (3));
		Assert.Equal (4, ids.translationIDs.Count);
		Assert.False (ids.HasTranslation (3));

		ids.SetTranslation (3, 77);
		Assert.True (ids.HasTranslation (3));
		Assert.Equal (77, ids.GetTranslation (3));
	}

	/// <summary>
	/// The component shows or hides the toggle's target graphic from isOn. With SpriteOnIfTrue, the
	/// graphic is shown only while the toggle is on.
	/// </summary>
	[Fact]
	public void J_ToggleSpriteSwap ()
	{
		var go = new GameObject ("Toggle");
		// The object is built inactive, so the component first sees the toggle (off) when it is
		// enabled with SpriteOnIfTrue already set.
		go.SetActive (false);
		var toggle = go.AddComponent<Toggle> ();
		toggle.isOn = false;
		toggle.targetGraphic = new GameObject ("Icon").AddComponent<Image> ();
		var swap = go.AddComponent<ToggleSpriteSwap> ();
		swap.SpriteOnIfTrue = true;
		go.SetActive (true);
		Assert.False (toggle.targetGraphic.enabled);

		toggle.isOn = true;
		Assert.True (toggle.targetGraphic.enabled);

		// Once the component is disabled it stops following the toggle, so turning the toggle off
		// leaves the graphic enabled.
		swap.enabled = false;
		toggle.isOn = false;
		Assert.True (toggle.targetGraphic.enabled);
	}

	/// <summary>
	/// Without SpriteOnIfTrue the rule is inverted: a toggle that is on hides the graphic, and one
	/// that is off shows it. The component is added to an already active object, so the current
	/// state is applied at once.
	/// </summary>
	[Fact]
	public void J_ToggleSpriteSwap_ShownWhenOffIfNotSpriteOnIfTrue ()
	{
		var go = new GameObject ("Toggle");
		var toggle = go.AddComponent<Toggle> ();
		toggle.isOn = true;
		toggle.targetGraphic = new GameObject ("Icon").AddComponent<Image> ();
		go.AddComponent<ToggleSpriteSwap> ();
		Assert.False (toggle.targetGraphic.enabled);

		toggle.isOn = false;
		Assert.True (toggle.targetGraphic.enabled);
	}

	/// <summary>
	/// AddStrength changes a target that the effect moves toward over frames. The material's
	/// _Strength trails that target instead of jumping to it.
	/// </summary>
	[Fact]
	public void J_ScreenEffect ()
	{
		var go = new GameObject ("RenderCam");
		go.AddComponent<Camera> ();
		var effect = go.AddComponent<ScreenEffect> ();
		effect.Material = new Material (Shader.Find ("Hidden/Effect"));
		Engine.Frame ();

		// After adding 0.5 the effect is on one second later. After another second the material
		// reads 0.1, not the target value.
		effect.AddStrength (0.5f);
		Engine.Frame (1f);
		Assert.True (effect.IsOn);
		Engine.Frame (1f);
		Assert.Equal (0.1f, effect.Material.GetFloat ("_Strength"), 4);

		// The target is clamped: 0.5 + 2 would be 2.5 but reads 1, and subtracting 1 then gives 0.
		effect.AddStrength (2f);
		Assert.Equal (1f, effect.TargetStrength);
		effect.AddStrength (-1f);
		// One second after the target reaches 0, IsOn already reports false while the material
		// still reads 0.05.
		Engine.Frame (1f);
		Assert.Equal (0.05f, effect.Material.GetFloat ("_Strength"), 4);
		Assert.False (effect.IsOn);
		Assert.Equal (0f, effect.TargetStrength);
	}

	/// <summary>
	/// GetNavInteractable prefers the chosen selectable. It falls back to the found one when the
	/// chosen one is null, not interactable, or on an inactive object.
	/// </summary>
	[Fact]
	public void J_NavFallback ()
	{
		var from = new GameObject ("From").AddComponent<Button> ();
		var chosen = new GameObject ("Chosen").AddComponent<Button> ();
		var found = new GameObject ("Found").AddComponent<Button> ();

		Assert.Same (chosen, from.GetNavInteractable (chosen, found));
		Assert.Same (found, from.GetNavInteractable (null, found));

		// A non-interactable choice is passed over even though it is active.
		chosen.interactable = false;
		Assert.Same (found, from.GetNavInteractable (chosen, found));

		chosen.interactable = true;
		// An inactive choice is passed over even though it is interactable.
		chosen.gameObject.SetActive (false);
		Assert.Same (found, from.GetNavInteractable (chosen, found));
	}

	/// <summary>
	/// Show activates the arrow at the text offset and then sways it along x. With AnimSpeed 2,
	/// half a second gives an angle of 2 × 0.5 = 1, so x is expected to be -10 + cos (1).
	/// </summary>
	[Fact]
	public void J_SelectionArrow ()
	{
		var arrow = new GameObject ("Arrow").AddComponent<Image> ();
		arrow.gameObject.SetActive (false);
		var placement = new GameObject ("Option").AddComponent<SelectionArrowPlacement> ();
		placement.RightArrow = arrow;
		placement.AnimSpeed = 2f;
		placement.OffsetFromText = 10;
		Engine.Frame ();

		placement.Show ();
		Assert.True (arrow.gameObject.activeSelf);
		// OffsetFromText 10 puts the right arrow at x = -10 when shown. The y of 1 is the value
		// the component is expected to set.
		Assert.Equal (new Vector2 (-10f, 1f), arrow.rectTransform.anchoredPosition);
		Engine.Frame (0.5f);
		Assert.Equal (-10f + Mathf.Cos (1f), arrow.rectTransform.anchoredPosition.x, 4);

		// SetColor tints the arrow image directly, and Hide deactivates its object again.
		placement.SetColor (new Color (1f, 0f, 0f, 1f));
		Assert.Equal (new Color (1f, 0f, 0f, 1f), arrow.color);
		placement.Hide ();
		Assert.False (arrow.gameObject.activeSelf);
	}

	/// <summary>
	/// The controller has three states: a SetBoolOnEnter sits on Open and a SetIntOnExit on
	/// Opening. The parameters therefore show when each behaviour fired.
	/// </summary>
	[Fact]
	public void J_AnimatorStateParams ()
	{
		var animator = new GameObject ("Door").AddComponent<Animator> ();
		var controller = Engine.AnimatorController ("Door", Engine.Clip ("Closed", 1f, true), Engine.Clip ("Opening", 1f), Engine.Clip ("Open", 1f, true));
		var onEnter = ScriptableObject.CreateInstance<SetBoolOnEnter> ();
		onEnter.ParameterName = "Reset";
		Engine.AddStateBehaviour (controller, "Open", onEnter);
		var onExit = ScriptableObject.CreateInstance<SetIntOnExit> ();
		onExit.ParameterName = "Stage";
		onExit.Value = 3;
		Engine.AddStateBehaviour (controller, "Opening", onExit);
		animator.runtimeAnimatorController = controller;
		// Reset starts true, so reading false later can only come from entering Open.
		animator.SetBool ("Reset", true);
		Engine.Frame ();

		// The int is set on leaving its state, the bool on entering its own.
		animator.Play ("Opening");
		// Entering Opening fires neither behaviour: Stage keeps its default 0 and Reset stays
		// true.
		Assert.Equal (0, animator.GetInteger ("Stage"));
		Assert.True (animator.GetBool ("Reset"));
		animator.Play ("Open");
		Assert.Equal (3, animator.GetInteger ("Stage"));
		Assert.False (animator.GetBool ("Reset"));
	}

	/// <summary>
	/// Slide captures the target's position when it is called. The target moves to the origin right
	/// after the call, yet the slider ends at (4, 2, 0).
	/// </summary>
	[Fact]
	public void J_SlideTransform ()
	{
		var slider = new GameObject ("Crate").AddComponent<SlideTransform> ();
		var target = new GameObject ("Spot");
		target.transform.position = new Vector3 (4f, 2f, 0f);

		slider.Slide (target, 2f);
		target.transform.position = Vector3.zero;
		// In a two-second slide, the slider is strictly between start and end after one second.
		// After the second second it has arrived exactly.
		Engine.Frame (1f);
		Assert.NotEqual (Vector3.zero, slider.transform.position);
		Assert.NotEqual (new Vector3 (4f, 2f, 0f), slider.transform.position);
		Engine.Frame (1f);
		Assert.Equal (new Vector3 (4f, 2f, 0f), slider.transform.position);
	}

	/// <summary>
	/// The SpriteBlink on the parent switches both child sprite renderers together: off for TimeOff
	/// seconds and on for TimeOn seconds.
	/// </summary>
	[Fact]
	public void J_SpriteBlink ()
	{
		var blink = new GameObject ("Lights");
		var a = new GameObject ("A").AddComponent<SpriteRenderer> ();
		var b = new GameObject ("B").AddComponent<SpriteRenderer> ();
		a.transform.SetParent (blink.transform);
		b.transform.SetParent (blink.transform);
		var component = blink.AddComponent<SpriteBlink> ();
		component.TimeOn = 1f;
		component.TimeOff = 0.5f;
		Engine.Frame ();
		// After the first frame the blink is in its off phase.
		Assert.False (a.enabled);

		// Each phase is timed from the frame a turns on or off, so these checks measure the on and
		// off durations.
		Assert.True (Engine.RunUntil (() => a.enabled, 40));
		// b follows a in every phase.
		Assert.True (b.enabled);
		float on = Time.time;
		Assert.True (Engine.RunUntil (() => !a.enabled, 70));
		// The on phase must last TimeOn, 1 second, within a small tolerance.
		Assert.InRange (Time.time - on, 0.99f, 1.05f);
		Assert.False (b.enabled);
		on = Time.time;
		Assert.True (Engine.RunUntil (() => a.enabled, 40));
		// The off phase must last TimeOff, 0.5 seconds.
		Assert.InRange (Time.time - on, 0.49f, 0.55f);
	}

	/// <summary>
	/// The sprite is 104 pixels wide at 10 pixels per unit. With speed -1 the object moves left one
	/// unit per second.
	/// </summary>
	[Fact]
	public void J_SpriteScroll ()
	{
		var go = new GameObject ("Clouds");
		go.transform.localPosition = new Vector3 (0.5f, 0f, 0f);
		go.AddComponent<SpriteRenderer> ().sprite = Sprite.Create (new Texture2D (104, 8), new Rect (0f, 0f, 104f, 8f), new Vector2 (0.5f, 0.5f), 10f);
		go.AddComponent<SpriteScroll> ().spriteSpeed = -1f;

		Engine.Frame (1f);
		// From a start of 0.5, the first second is expected to bring x to 9.5 instead of -0.5; the
		// next second brings it to 8.5.
		Assert.Equal (9.5f, go.transform.localPosition.x, 4);
		Engine.Frame (1f);
		Assert.Equal (8.5f, go.transform.localPosition.x, 4);
	}

	/// <summary>
	/// The light publishes its direction and colour as global shader vectors. A 90-degree turn
	/// about z is expected to give a direction of (-1, 0) in x and y, with w 0.
	/// </summary>
	[Fact]
	public void J_SunLight ()
	{
		var sun = new GameObject ("Sun").AddComponent<SunDirectionalLight> ();
		sun.LightColor = new Color (1f, 0.5f, 0.25f, 1f);
		sun.transform.rotation = Quaternion.Euler (0f, 0f, 90f);
		Engine.Frame ();

		Vector4 direction = Shader.GetGlobalVector ("_SunDirection");
		Assert.Equal (-1f, direction.x, 4);
		Assert.Equal (0f, direction.y, 4);
		Assert.Equal (0f, direction.w);
		// The colour is published unchanged, as a Vector4 of its four channels.
		Assert.Equal ((Vector4)sun.LightColor, Shader.GetGlobalVector ("_SunColor"));
	}

	/// <summary>
	/// SetFont on the animator is expected to reach the Text on a child that carries SetTextFont.
	/// The child is in place before the object is activated.
	/// </summary>
	[Fact]
	public void J_TextBottomAnimator ()
	{
		var go = new GameObject ("TextBottom");
		go.SetActive (false);
		var animator = go.AddComponent<TextBottomAnimator> ();
		var label = new GameObject ("Label");
		label.transform.SetParent (go.transform);
		var text = label.AddComponent<Text> ();
		label.AddComponent<SetTextFont> ();
		go.SetActive (true);

		var font = new Font ("Typewriter");
		animator.SetFont (font);
		Assert.Same (font, text.font);
	}

	/// <summary>
	/// The countdown's start and stop times are both "01:02:03", so after one frame the display
	/// shows 01, 02 and 03, each as two digits.
	/// </summary>
	[Fact]
	public void J_TimerDisplay ()
	{
		var go = new GameObject ("Timer");
		var countdown = go.AddComponent<CountdownTimer> ();
		countdown.StartTime = "01:02:03";
		countdown.StopTime = "01:02:03";
		var random = go.AddComponent<RandomTimer> ();
		var display = go.AddComponent<TimerDisplay> ();
		display.CountdownTimer = countdown;
		display.RandomTimer = random;
		display.HoursText = new GameObject ("H").AddComponent<Text> ();
		display.MinutesText = new GameObject ("M").AddComponent<Text> ();
		display.SecondsText = new GameObject ("S").AddComponent<Text> ();
		Engine.Frame ();
		Assert.Equal ("01", display.HoursText.text);
		Assert.Equal ("02", display.MinutesText.text);
		Assert.Equal ("03", display.SecondsText.text);

		// ShowRandomNumbers switches the display to RandomTimer values, which appear after the
		// next frame.
		display.ShowRandomNumbers ();
		Engine.Frame ();
		// Hours and seconds are compared with a fresh UpdateTime result. Minutes are only checked
		// to be two digits.
		TimerData shown = random.UpdateTime ();
		Assert.Equal (shown.Hours, display.HoursText.text);
		Assert.Equal (shown.Seconds, display.SecondsText.text);
		Assert.Matches ("^[0-9][0-9]$", display.MinutesText.text);
	}

	/// <summary>
	/// With RetainSpriteSize, the 32 by 32 sprite keeps its own size inside the 100 by 100 rect and
	/// is shifted by Offset. Corners (-16, -16) and (16, 16) plus (2, 0) give (-14, -16) and (18,
	/// 16).
	/// </summary>
	[Fact]
	public void J_CustomImage ()
	{
		var image = new GameObject ("Icon").AddComponent<CustomImage> ();
		image.rectTransform.sizeDelta = new Vector2 (100f, 100f);
		image.sprite = Sprite.Create (new Texture2D (32, 32), new Rect (0f, 0f, 32f, 32f), new Vector2 (0.5f, 0.5f));
		image.RetainSpriteSize = true;
		image.Offset = new Vector2 (2f, 0f);
		Engine.Frame ();

		var vertices = image.canvasRenderer.vertices;
		// Six vertices form two triangles, and by their values vertices 0 and 2 are opposite
		// corners.
		Assert.Equal (6, vertices.Count);
		Assert.Equal (new Vector3 (-14f, -16f, 0f), vertices[0].position);
		Assert.Equal (new Vector3 (18f, 16f, 0f), vertices[2].position);

		// Without RetainSpriteSize the quad fills the rect, so the first corner is (-50, -50) with
		// no offset applied. SetAllDirty makes the graphic rebuild its mesh on the next frame.
		image.RetainSpriteSize = false;
		image.SetAllDirty ();
		Engine.Frame ();
		Assert.Equal (new Vector3 (-50f, -50f, 0f), image.canvasRenderer.vertices[0].position);
	}

	/// <summary>
	/// GetVolume matches the clip name exactly: "PickupItem" gets 2.5, while the lowercase name
	/// falls back to 1.
	/// </summary>
	[Fact]
	public void J_Volumes ()
	{
		Assert.Equal (2.5f, Volumes.GetVolume (AudioClip.Create ("PickupItem", 100, 1, 44100, false)));
		Assert.Equal (1f, Volumes.GetVolume (AudioClip.Create ("pickupitem", 100, 1, 44100, false)));
	}

	/// <summary>
	/// The ripple ages are pushed to the material as a five-entry float array. Entries in use grow
	/// by each frame's time, and entries at -1 stay at -1 unless a new ripple takes the slot.
	/// </summary>
	[Fact]
	public void J_WaterRipples ()
	{
		var surface = new GameObject ("Water");
		var sprite = surface.AddComponent<SpriteRenderer> ();
		var start = new GameObject ("RippleStart").transform;
		start.position = new Vector3 (1f, 2f, 0f);
		surface.SetActive (false);
		var ripples = surface.AddComponent<WaterRipples> ();
		ripples.RippledObjects = new System.Collections.Generic.List<SpriteRenderer> { sprite };
		ripples.RippleStartPosition = start;
		surface.SetActive (true);

		// The first 0.25-second frame gives 1.5, 3 and 4.5 in the first three slots.
		Engine.Frame (0.25f);
		Assert.Equal (new[] { 1.5f, 3f, 4.5f, -1f, -1f }, sprite.material.GetFloatArray ("_RipplesTime"));
		// The start transform's position is passed as a Vector4 with w 0.
		Assert.Equal (new Vector4 (1f, 2f, 0f, 0f), sprite.material.GetVector ("_RippleStartPosition"));

		// The new ripple takes slot 3 and reaches 0.75 over the next 0.25 + 0.5 seconds. Slots 0
		// and 1 grow by the same 0.75, to 2.25 and 3.75, and slot 2, which held 4.5, now reads -1.
		ripples.StartRipple ();
		Engine.Frame (0.25f);
		Engine.Frame (0.5f);
		Assert.Equal (new[] { 2.25f, 3.75f, -1f, 0.75f, -1f }, sprite.material.GetFloatArray ("_RipplesTime"));

		// Two ripples started together appear at 0.25 in slots 0 and 4 after one frame, with slot
		// 0's 2.25 replaced. Slots 1 and 3 grow from 3.75 and 0.75 to 4 and 1.
		ripples.StartRipple ();
		ripples.StartRipple ();
		Engine.Frame (0.25f);
		Assert.Equal (new[] { 0.25f, 4f, -1f, 1f, 0.25f }, sprite.material.GetFloatArray ("_RipplesTime"));
	}

	/// <summary>
	/// Registers a global variable with the variables manager and returns what
	/// GlobalVariables.GetVariable finds under the same id. That returned object is the one the
	/// tests then read and write.
	/// </summary>
	static GVar AddGlobal (int id, string label, int value = 0, string text = "")
	{
		KickStarter.variablesManager.vars.Add (new GVar (id) { label = label, val = value, textVal = text });
		return GlobalVariables.GetVariable (id);
	}

	/// <summary>
	/// Fading changes the static FadeVolume over frames and raises OnSFXVolumeChanged along the
	/// way. Finishing a load restores full volume.
	/// </summary>
	[Fact]
	public void J_SFXFade ()
	{
		KickStarter.CreateGameEngine ();
		int changes = 0;
		KickStarter.eventManager.OnSFXVolumeChanged += () => changes++;
		var fading = new GameObject ("SFX").AddComponent<SFXFading> ();
		Engine.Frame ();

		fading.Fade (SFXFading.FadeAction.FadeOut, 1f);
		// Thirty frames into a one-second fade-out, the volume is between the ends and 25 to 35
		// change events have fired.
		Engine.Frames (30);
		Assert.InRange (SFXFading.FadeVolume, 0.01f, 0.99f);
		Assert.InRange (changes, 25, 35);

		// After OnFinishLoading the volume is 1 at once and stays 1 for the next 40 frames, so the
		// interrupted fade does not resume.
		KickStarter.eventManager.Call_OnFinishLoading ();
		Assert.Equal (1f, SFXFading.FadeVolume);
		Engine.Frames (40);
		Assert.Equal (1f, SFXFading.FadeVolume);

		fading.Fade (SFXFading.FadeAction.FadeOut, 0.5f);
		Engine.Frames (10);
		// Switching to a fade-in midway starts from the partly faded volume and rises from there,
		// reaching 1 within 40 frames.
		fading.Fade (SFXFading.FadeAction.FadeIn, 0.5f);
		float turned = SFXFading.FadeVolume;
		Engine.Frame ();
		Assert.True (SFXFading.FadeVolume > turned);
		Engine.Frames (40);
		Assert.Equal (1f, SFXFading.FadeVolume);
	}

	/// <summary>
	/// The version label is built from Application.version and the demo flag, plus a notice. It is
	/// enabled only while the scene is a menu scene.
	/// </summary>
	[Fact]
	public void J_ShowVersion ()
	{
		KickStarter.CreateGameEngine ();
		Application.version = "1.2#0456";
		AddGlobal (4, "IsDemo", 1);
		var scene = new GameObject ("SceneSettings").AddComponent<SceneSettings> ();
		scene.isMenuScene = true;
		var text = new GameObject ("Version").AddComponent<Text> ();
		text.gameObject.AddComponent<ShowVersion> ();
		Engine.Frame ();

		// With version "1.2#0456" and IsDemo 1, the expected text is exactly this string.
		Assert.Equal ("v. 1.0.3.0456 Demo — PRE-RELEASE, NOT REPRESENTATIVE OF FINAL GAME", text.text);
		Assert.True (text.enabled);
		// Leaving the menu scene disables the text after the next frame.
		scene.isMenuScene = false;
		Engine.Frame ();
		Assert.False (text.enabled);
	}

	/// <summary>
	/// With no part after the version, the number shows as 0000. AltDemo 1 alone gives the "(Day
	/// 1)" demo suffix even though IsDemo is 0.
	/// </summary>
	[Fact]
	public void J_ShowVersion_WithoutBuildNumberOrDemo ()
	{
		KickStarter.CreateGameEngine ();
		Application.version = "1.2";
		AddGlobal (4, "IsDemo", 0);
		AddGlobal (5, "AltDemo", 1);
		new GameObject ("SceneSettings").AddComponent<SceneSettings> ();
		var text = new GameObject ("Version").AddComponent<Text> ();
		text.gameObject.AddComponent<ShowVersion> ();
		Engine.Frame ();

		Assert.Equal ("v. 1.0.3.0000 Demo (Day 1)", text.text);
	}

	/// <summary>
	/// Clicking the Defaults menu button makes SetDefaults apply the ResetToggle under its
	/// WindowRoot. That writes DefaultValue to the Subtitles variable and checks the Subs menu
	/// toggle.
	/// </summary>
	[Fact]
	public void J_OptionsDefaults ()
	{
		KickStarter.CreateGameEngine ();
		GVar subtitles = AddGlobal (5, "Subtitles", 0);
		var defaults = MakeElement<MenuButton> ("Defaults");
		var other = MakeElement<MenuButton> ("Back");
		var toggle = MakeElement<MenuToggle> ("Subs");
		var menu = NewMenu ("Options", null, defaults, other, toggle);
		var window = new GameObject ("Window");
		var reset = new GameObject ("SubsReset").AddComponent<ResetToggle> ();
		reset.transform.SetParent (window.transform);
		reset.ToggleName = "Subs";
		reset.VariableName = "Subtitles";
		reset.DefaultValue = true;
		new GameObject ("Defaults").AddComponent<SetDefaults> ().WindowRoot = window;
		Engine.Frame ();

		// A click on another button of the same menu leaves the variable at 0.
		other.ProcessClick (menu, 0, MouseState.SingleClick);
		Assert.False (subtitles.BooleanValue);
		defaults.ProcessClick (menu, 0, MouseState.SingleClick);
		Assert.True (subtitles.BooleanValue);
		Assert.True (toggle.isOn);
	}

	/// <summary>
	/// ToggleToVariable keeps a toggle and a global boolean in step in both directions. On
	/// enabling, it copies the variable (0) into the toggle, turning it off, and records the
	/// object's name in CallALOnClick.IgnoreOnceFor.
	/// </summary>
	[Fact]
	public void J_ToggleToVariable ()
	{
		KickStarter.CreateGameEngine ();
		GVar music = AddGlobal (3, "Music", 0);
		CallALOnClick.IgnoreOnceFor = "";
		var go = new GameObject ("MusicToggle");
		go.SetActive (false);
		var toggle = go.AddComponent<Toggle> ();
		toggle.isOn = true;
		go.AddComponent<ToggleToVariable> ().VariableConnection = new VariableConnection { location = VariableLocation.Global, variableID = 3 };
		go.SetActive (true);
		Engine.Frame ();
		Assert.False (toggle.isOn);
		Assert.Equal ("MusicToggle", CallALOnClick.IgnoreOnceFor);

		// A change made on the toggle writes through to the variable at once and records no name.
		CallALOnClick.IgnoreOnceFor = "";
		toggle.isOn = true;
		Assert.True (music.BooleanValue);
		Engine.Frame ();
		Assert.Equal ("", CallALOnClick.IgnoreOnceFor);

		// After a load, the toggle is read back from the variable again.
		music.BooleanValue = false;
		KickStarter.eventManager.Call_OnFinishLoading ();
		Assert.False (toggle.isOn);
	}

	/// <summary>
	/// ChangePage moves relative to the current page across the four pages. It stores the result in
	/// CurrentPage and activates only that page, while the SecurityBook menu's previous and next
	/// buttons hide at the ends.
	/// </summary>
	[Fact]
	public void J_SecurityBook ()
	{
		KickStarter.CreateGameEngine ();
		var previous = MakeElement<MenuButton> ("PreviousPage");
		var next = MakeElement<MenuButton> ("NextPage");
		NewMenu ("SecurityBook", null, previous, next);
		var variables = new GameObject ("BookVars").AddComponent<Variables> ();
		variables.vars.Add (new GVar (0) { label = "CurrentPage" });
		var book = new GameObject ("Book").AddComponent<SecurityBook> ();
		book.Variables = variables;
		book.Pages = new List<RectTransform> ();
		for (int i = 0; i < 4; i++)
		{
			book.Pages.Add (new GameObject ("Page" + i).AddComponent<RectTransform> ());
		}
		// Disabling and re-enabling runs the component's enable handling with Variables and Pages
		// already assigned.
		book.enabled = false;
		book.enabled = true;

		book.LoadFrontPage ();
		// From front page 0, moving by 2 gives page 2, with both buttons shown.
		book.ChangePage (2);
		Assert.Equal (2, variables.GetVariable ("CurrentPage").IntegerValue);
		Assert.Equal (new[] { false, false, true, false }, book.Pages.ConvertAll (p => p.gameObject.activeSelf).ToArray ());
		Assert.True (previous.IsVisible);
		Assert.True (next.IsVisible);

		// 2 + 1 = 3 is the last page, so next hides.
		book.ChangePage (1);
		Assert.True (previous.IsVisible);
		Assert.False (next.IsVisible);
		// 3 - 2 = 1, and on page 1 the previous button is hidden.
		book.ChangePage (-2);
		Assert.False (previous.IsVisible);
		Assert.True (next.IsVisible);
		// Returning to the front page activates page 0 and hides next.
		book.LoadFrontPage ();
		Assert.False (next.IsVisible);
		Assert.True (book.Pages[0].gameObject.activeSelf);
	}

	/// <summary>
	/// AddSentCode fills the menu button named SentCode plus the slot number. It makes the button
	/// visible, stops its label from being translated, and writes the button name and code into
	/// TextButtonName and NewText.
	/// </summary>
	[Fact]
	public void J_SentCodes ()
	{
		KickStarter.CreateGameEngine ();
		var first = MakeElement<MenuButton> ("SentCode1");
		first.isVisible = false;
		NewMenu ("PagerPuzzle", null, MakeElement<MenuButton> ("Back"), first, MakeElement<MenuButton> ("SentCode2"));
		var variables = new GameObject ("PagerVars").AddComponent<Variables> ();
		variables.vars.Add (new GVar (0) { label = "TextButtonName", type = VariableType.String });
		variables.vars.Add (new GVar (1) { label = "NewText", type = VariableType.String });
		var codes = new GameObject ("Pager").AddComponent<SentCodesList> ();
		codes.Variables = variables;
		codes.enabled = false;
		codes.enabled = true;

		codes.AddSentCode (1, "1025");
		Assert.True (first.IsVisible);
		Assert.True (first.IgnoreTranslation);
		Assert.Equal ("SentCode1", variables.GetVariable ("TextButtonName").TextValue);
		Assert.Equal ("1025", variables.GetVariable ("NewText").TextValue);
		// The menu has no SentCode3 button, and adding to slot 3 throws.
		Assert.Throws<System.Exception> (() => codes.AddSentCode (3, "1025"));
		Assert.Equal ("FullyCorrect", codes.VerifySentCode (1, "12121025"));
	}

	/// <summary>
	/// VerifySentCode needs no menu or variables, and each input here yields one verdict string.
	/// The same input can be wrong for slot 1 yet fully correct for slot 4.
	/// </summary>
	[Fact]
	public void J_SentCodes_Verdicts ()
	{
		var codes = new GameObject ("Pager").AddComponent<SentCodesList> ();
		Assert.Equal ("FullyCorrect", codes.VerifySentCode (2, "121210201111"));
		Assert.Equal ("UsesIncomingPrefix", codes.VerifySentCode (1, "10111025"));
		Assert.Equal ("UsesInvalidPrefix", codes.VerifySentCode (1, "9999"));
		Assert.Equal ("ContainsLetters", codes.VerifySentCode (1, "1212a"));
		Assert.Equal ("SequenceCorrect", codes.VerifySentCode (1, "12121050"));
		Assert.Equal ("WrongSequence", codes.VerifySentCode (1, "12129999"));
		Assert.Equal ("FullyCorrect", codes.VerifySentCode (4, "12129999"));
	}

	/// <summary>
	/// The Talking bool is set while the assigned character speaks. A line from any other character
	/// sets it false again.
	/// </summary>
	[Fact]
	public void J_SpeechAnimatorBool ()
	{
		KickStarter.CreateGameEngine ();
		var guard = new GameObject ("Guard").AddComponent<NPC> ();
		var other = new GameObject ("Clerk").AddComponent<NPC> ();
		var go = new GameObject ("GuardMouth");
		go.SetActive (false);
		var animator = go.AddComponent<Animator> ();
		var speech = go.AddComponent<SetAnimatorBoolOnSpeech> ();
		speech.Character = guard;
		speech.BoolParameterName = "Talking";
		go.SetActive (true);

		KickStarter.dialog.StartDialog (guard, "Halt!");
		Engine.Frame ();
		Assert.True (animator.GetBool ("Talking"));
		KickStarter.dialog.KillDialog (true, true);
		KickStarter.dialog.StartDialog (other, "Next please.");
		Engine.Frame ();
		Assert.False (animator.GetBool ("Talking"));
	}

	/// <summary>
	/// ShardStates fades the shard image's alpha through its ImageFader, out to 0 or in to 1, over
	/// the given number of seconds.
	/// </summary>
	[Fact]
	public void J_ShardFade ()
	{
		KickStarter.CreateGameEngine ();
		var shard = new GameObject ("Shard");
		shard.SetActive (false);
		var image = shard.AddComponent<Image> ();
		shard.AddComponent<ImageFader> ().image = image;
		shard.SetActive (true);
		var states = new GameObject ("Shards").AddComponent<ShardStates> ();

		states.FadeOutShard (shard, 1f);
		// Thirty frames into a one-second fade-out, alpha is near half; after forty more it is 0.
		Engine.Frames (30);
		Assert.InRange (image.color.a, 0.4f, 0.6f);
		Engine.Frames (40);
		Assert.Equal (0f, image.color.a);

		states.FadeInShard (shard, 0.5f);
		Engine.Frames (40);
		Assert.Equal (1f, image.color.a);

		// A fade requested while the shard is inactive has no effect, so after reactivation alpha
		// is still 1.
		shard.SetActive (false);
		states.FadeOutShard (shard, 0.5f);
		shard.SetActive (true);
		Engine.Frames (40);
		Assert.Equal (1f, image.color.a);
	}

	/// <summary>
	/// While the custom button is held with the left mouse button, the label moves by ShiftAmount
	/// from (5, 5) to (5, 3). It goes back on release, and each change shows after the next frame.
	/// </summary>
	[Fact]
	public void J_ShiftOnPress ()
	{
		new GameObject ("EventSystem").AddComponent<EventSystem> ();
		var button = new GameObject ("Key").AddComponent<CustomButton> ();
		var label = new GameObject ("KeyLabel");
		label.transform.localPosition = new Vector3 (5f, 5f, 0f);
		label.SetActive (false);
		var shift = label.AddComponent<ShiftOnButtonPress> ();
		shift.Button = button;
		shift.ShiftAmount = new Vector2 (0f, -2f);
		label.SetActive (true);

		button.OnPointerDown (new PointerEventData (EventSystem.current) { button = PointerEventData.InputButton.Left });
		Engine.Frame ();
		Assert.Equal (new Vector3 (5f, 3f, 0f), label.transform.localPosition);
		button.OnPointerUp (new PointerEventData (EventSystem.current) { button = PointerEventData.InputButton.Left });
		Engine.Frame ();
		Assert.Equal (new Vector3 (5f, 5f, 0f), label.transform.localPosition);
	}

	/// <summary>
	/// StartSmoke enables the handler. A mouse press then ends the smoke, disabling the handler and
	/// running SmokeEndAL, but only in the Normal game state.
	/// </summary>
	[Fact]
	public void J_SmokeClick ()
	{
		KickStarter.CreateGameEngine ();
		var logs = CaptureLog ();
		var smoke = new GameObject ("Smoke").AddComponent<SmokeHandler> ();
		smoke.SmokeEndAL = LoggingList ("smoke ends");
		smoke.enabled = false;
		smoke.StartSmoke ();
		Assert.True (smoke.enabled);

		// In the Paused state, a press held over two frames changes nothing.
		KickStarter.stateHandler.gameState = GameState.Paused;
		Engine.SetMouseButton (0, true);
		Engine.Frames (2);
		Assert.True (smoke.enabled);
		Assert.DoesNotContain (logs, l => l.Contains ("smoke ends"));

		KickStarter.stateHandler.gameState = GameState.Normal;
		// The button is released for one frame first, so the next press is a fresh one in the
		// Normal state.
		Engine.SetMouseButton (0, false);
		Engine.Frame ();
		Engine.SetMouseButton (0, true);
		Engine.Frames (2);
		Assert.False (smoke.enabled);
		Assert.Contains (logs, l => l.Contains ("smoke ends"));
	}

	/// <summary>
	/// The attribute on the enum field reads a global string variable whose label matches the field
	/// name. With no such variable it returns the name itself.
	/// </summary>
	[Fact]
	public void J_StringVariableAttr ()
	{
		KickStarter.CreateGameEngine ();
		var attribute = typeof (eClue).GetField ("CalendarNote").GetCustomAttribute<StringVariableAttribute> ();
		Assert.Equal ("CalendarNote", attribute.GetVariableValue ());

		AddGlobal (9, "CalendarNote", 0, "Tue").type = VariableType.String;
		Assert.Equal ("Tue", attribute.GetVariableValue ());
	}

	/// <summary>
	/// Player speech shows the left panel, and speech from other characters shows the right one.
	/// Panels fade in by 0.4 and out by 0.25 per 0.05-second frame, that is 8 and 5 per second.
	/// </summary>
	[Fact]
	public void J_Subtitles ()
	{
		KickStarter.CreateGameEngine ();
		var player = new GameObject ("Andrea").AddComponent<Player> ();
		var npc = new GameObject ("Clerk").AddComponent<NPC> ();
		var subtitles = new GameObject ("Subtitles");
		subtitles.SetActive (false);
		var panels = subtitles.AddComponent<Subtitles> ();
		panels.LeftSubtitle = new GameObject ("Left").AddComponent<CanvasGroup> ();
		panels.RightSubtitle = new GameObject ("Right").AddComponent<CanvasGroup> ();
		panels.LeftSubtitle.alpha = panels.RightSubtitle.alpha = 0f;
		subtitles.SetActive (true);

		KickStarter.dialog.StartDialog (player, "Hello there, how are you?");
		Engine.Frame (0.05f);
		Assert.Equal (0.4f, panels.LeftSubtitle.alpha, 4);
		Assert.Equal (0f, panels.RightSubtitle.alpha);

		// After the player's line ends, with only a background line running, the left panel still
		// rises once more to 0.8 and then fades to 0.55.
		KickStarter.dialog.StartDialog (npc, "Quiet, please.", -1, new SpeechOptions { isBackground = true });
		KickStarter.dialog.EndSpeechByCharacter (player);
		Engine.Frame (0.05f);
		Assert.Equal (0.8f, panels.LeftSubtitle.alpha, 4);
		Engine.Frame (0.05f);
		Assert.Equal (0.55f, panels.LeftSubtitle.alpha, 4);

		// A foreground line from the NPC drops the left panel to 0 at once, and the right panel
		// reaches 0.4 after one frame.
		KickStarter.dialog.StartDialog (npc, "What can I do for you?");
		Assert.Equal (0f, panels.LeftSubtitle.alpha);
		Engine.Frame (0.05f);
		Assert.Equal (0.4f, panels.RightSubtitle.alpha, 4);

		// A narrator's line (no speaker) ends: its right panel fades out.
		KickStarter.dialog.StartDialog (null, "Later.");
		KickStarter.dialog.EndSpeechByCharacter (null);
		// Three 0.05-second frames leave 0.3. That fits one more rise to 0.8 followed by 0.55 and
		// 0.3, as with the left panel earlier.
		Engine.Frames (3, 0.05f);
		Assert.Equal (0.3f, panels.RightSubtitle.alpha, 4);
	}

	/// <summary>
	/// After each frame the switcher follows the Open parameter. True enables ColliderIfTrue and
	/// activates its highlight object, false does the same for the other pair, and the Hotspot's
	/// collider and highlight point at the active pair.
	/// </summary>
	[Fact]
	public void J_ColliderByAnimParam ()
	{
		KickStarter.CreateGameEngine ();
		var go = new GameObject ("Door");
		go.SetActive (false);
		var animator = go.AddComponent<Animator> ();
		var hotspot = go.AddComponent<Hotspot> ();
		var switcher = go.AddComponent<SwitchColliderOnAnimatorParameter> ();
		switcher.ParameterName = "Open";
		switcher.ColliderIfTrue = new GameObject ("OpenArea").AddComponent<BoxCollider2D> ();
		switcher.ColliderIfFalse = new GameObject ("ClosedArea").AddComponent<BoxCollider2D> ();
		switcher.HighlightIfTrue = new GameObject ("OpenGlow").AddComponent<Highlight> ();
		switcher.HighlightIfFalse = new GameObject ("ClosedGlow").AddComponent<Highlight> ();
		go.SetActive (true);
		Engine.Frame ();

		animator.SetBool ("Open", true);
		Engine.Frame ();
		Assert.True (switcher.ColliderIfTrue.enabled);
		Assert.False (switcher.ColliderIfFalse.enabled);
		Assert.True (switcher.HighlightIfTrue.gameObject.activeSelf);
		Assert.False (switcher.HighlightIfFalse.gameObject.activeSelf);
		Assert.Same (switcher.ColliderIfTrue, hotspot._collider);
		Assert.Same (switcher.HighlightIfTrue, hotspot.highlight);

		animator.SetBool ("Open", false);
		Engine.Frame ();
		Assert.True (switcher.ColliderIfFalse.enabled);
		Assert.False (switcher.HighlightIfTrue.gameObject.activeSelf);
		Assert.Same (switcher.ColliderIfFalse, hotspot._collider);
	}

	/// <summary>
	/// The weather value picks an entry of colors for the TintMap's colorModifier. Value 2 selects
	/// the third entry, which is fully transparent, and the default colour is expected instead.
	/// </summary>
	[Fact]
	public void J_WeatherTintmap ()
	{
		KickStarter.CreateGameEngine ();
		GVar weather = AddGlobal (1, "g_Weather", 2);
		var go = new GameObject ("Tint");
		go.SetActive (false);
		var tint = go.AddComponent<TintMap> ();
		var byWeather = go.AddComponent<WeatherTintmap> ();
		byWeather.colors = new[] { new Color (0.2f, 0.2f, 0.4f, 1f), new Color (0.5f, 0.5f, 0.5f, 1f), new Color (0f, 0f, 0f, 0f) };
		byWeather.defaultColor = new Color (1f, 0.9f, 0.8f, 1f);
		go.SetActive (true);
		Assert.Equal (new Color (1f, 0.9f, 0.8f, 1f), tint.colorModifier);

		// After a load, value 1 gives the grey second entry.
		weather.IntegerValue = 1;
		KickStarter.eventManager.Call_OnFinishLoading ();
		Assert.Equal (new Color (0.5f, 0.5f, 0.5f, 1f), tint.colorModifier);
	}

	/// <summary>
	/// When the weather global equals weatherCondition, the object's SpriteRenderer shows the
	/// sprite at sortOrder. Its Sound plays audioClip and its SpriteAnim plays animClip.
	/// </summary>
	[Fact]
	public void J_WeatherEffect ()
	{
		KickStarter.CreateGameEngine ();
		AddGlobal (1, "g_Weather", (int)Weather.Cloudy);
		var go = new GameObject ("Fog");
		go.SetActive (false);
		var effect = go.AddComponent<WeatherEffect> ();
		effect.weatherCondition = Weather.Cloudy;
		effect.sprite = Sprite.Create (new Texture2D (8, 8), new Rect (0f, 0f, 8f, 8f), Vector2.zero);
		effect.sortOrder = 7;
		effect.animClip = new AnimationClip { name = "Fog" };
		effect.audioClip = AudioClip.Create ("Wind", 44100, 1, 44100, false);
		go.SetActive (true);
		Engine.Frame ();

		var renderer = go.GetComponent<SpriteRenderer> ();
		Assert.True (renderer.enabled);
		Assert.Same (effect.sprite, renderer.sprite);
		Assert.Equal (7, renderer.sortingOrder);
		Assert.True (go.GetComponent<Sound> ().IsPlayingClip (effect.audioClip));
		Assert.Same (effect.animClip, go.GetComponent<PowerTools.SpriteAnim> ().GetCurrentAnimation ());

		// Setting another weather through SetIntegerValue turns off the renderer, animator and
		// sound at once, with no frame or load event in between.
		GlobalVariables.SetIntegerValue (1, (int)Weather.Rainy);
		Assert.False (renderer.enabled);
		Assert.False (go.GetComponent<Animator> ().enabled);
		Assert.False (go.GetComponent<Sound> ().IsPlaying ());
	}

	/// <summary>
	/// The weather components react to OnStartScene and OnFinishLoading. WeatherSprite swaps in a
	/// sprite only for weathers given one and otherwise restores the original. WeatherEnable keeps
	/// the lamp active only for listed weathers.
	/// </summary>
	[Fact]
	public void J_WeatherVisuals ()
	{
		KickStarter.CreateGameEngine ();
		GVar weather = AddGlobal (1, "g_Weather", (int)Weather.Cloudy);
		Sprite day = MakeSprite ("Day"), cloudy = MakeSprite ("Cloudy");
		Color grey = new Color (0.5f, 0.5f, 0.5f, 1f), blue = new Color (0f, 0f, 1f, 1f), dark = new Color (0.1f, 0.1f, 0.2f, 1f);
		var house = new GameObject ("House");
		house.SetActive (false);
		var renderer = house.AddComponent<SpriteRenderer> ();
		renderer.sprite = day;
		house.AddComponent<WeatherSprite> ().Cloudy = cloudy;
		var tint = house.AddComponent<WeatherTint> ();
		tint.Rainy = blue;
		tint.Cloudy = grey;
		tint.Night = dark;
		house.SetActive (true);
		var lamp = new GameObject ("Lamp");
		lamp.AddComponent<WeatherEnable> ().EnabledWeathers.Add (Weather.Night);

		KickStarter.eventManager.Call_OnStartScene ();
		Assert.Same (cloudy, renderer.sprite);
		Assert.Equal (grey, renderer.color);
		Assert.False (lamp.activeSelf);

		weather.IntegerValue = (int)Weather.Night;
		KickStarter.eventManager.Call_OnFinishLoading ();
		Assert.Same (day, renderer.sprite);
		Assert.Equal (dark, renderer.color);
		Assert.True (lamp.activeSelf);

		// Sunny has no tint set, and the renderer keeps the night colour.
		weather.IntegerValue = (int)Weather.Sunny;
		KickStarter.eventManager.Call_OnFinishLoading ();
		Assert.Equal (dark, renderer.color);
		Assert.False (lamp.activeSelf);

		// Rainy has no sprite set, so the day sprite stays.
		weather.IntegerValue = (int)Weather.Rainy;
		KickStarter.eventManager.Call_OnFinishLoading ();
		Assert.Equal (blue, renderer.color);
		Assert.Same (day, renderer.sprite);
	}

	/// <summary>
	/// The reflection sits at the character's position and copies the body's sprite. Scale x comes
	/// from the character's 2, and y of -0.5 matches the character's 1 times
	/// perspectiveScaleModifier, flipped.
	/// </summary>
	[Fact]
	public void J_WaterReflection ()
	{
		KickStarter.CreateGameEngine ();
		var character = new GameObject ("Andrea").AddComponent<NPC> ();
		character.transform.position = new Vector3 (3f, 1f, 0f);
		character.transform.localScale = new Vector3 (2f, 1f, 1f);
		var body = new GameObject ("Body").AddComponent<SpriteRenderer> ();
		body.transform.SetParent (character.transform);
		body.sprite = MakeSprite ("Andrea_idle");
		body.color = new Color (1f, 1f, 1f, 0.5f);
		var go = new GameObject ("Reflection");
		go.SetActive (false);
		var reflection = go.AddComponent<WaterReflection> ();
		reflection.Character = character;
		reflection.CharacterRenderer = body;
		reflection.forceStaticSprite = true;
		reflection.perspectiveScaleModifier = 0.5f;
		reflection.reflectionColorModifier = new Color (0.5f, 0.5f, 1f, 1f);
		reflection.reflectionCamera = new GameObject ("ReflectionCam").AddComponent<Camera> ();
		var sprite = new GameObject ("ReflectionSprite").AddComponent<SpriteRenderer> ();
		sprite.transform.SetParent (go.transform);
		reflection.reflectionSprite = sprite.transform;
		go.SetActive (true);
		Engine.Frame ();

		Assert.Equal (new Vector3 (3f, 1f, 0f), go.transform.position);
		Assert.Same (body.sprite, sprite.sprite);
		Assert.Equal (new Vector3 (2f, -0.5f, 1f), sprite.transform.localScale);
		// The colour is the body colour times reflectionColorModifier, channel by channel: (1 ×
		// 0.5, 1 × 0.5, 1 × 1, 0.5 × 1).
		Assert.Equal (new Color (0.5f, 0.5f, 1f, 0.5f), sprite.color);
		// With forceStaticSprite, the reflection camera's object is deactivated.
		Assert.False (reflection.reflectionCamera.gameObject.activeSelf);

		// Hiding the body hides the reflection sprite after the next frame.
		body.gameObject.SetActive (false);
		Engine.Frame ();
		Assert.False (sprite.enabled);
	}

	/// <summary>
	/// The save slot button takes its colour from the saves list. It shows the selected colour
	/// while eventSlot equals its index 2 and the normal colour otherwise, with ten frames allowed
	/// for each colour change.
	/// </summary>
	[Fact]
	public void J_SaveSlotButton ()
	{
		KickStarter.CreateGameEngine ();
		new GameObject ("EventSystem").AddComponent<EventSystem> ();
		var go = new GameObject ("Slot2");
		go.SetActive (false);
		var image = go.AddComponent<Image> ();
		var button = go.AddComponent<SaveGameButton> ();
		button.targetGraphic = image;
		var colors = ColorBlock.defaultColorBlock;
		colors.normalColor = new Color (1f, 1f, 1f, 1f);
		colors.highlightedColor = new Color (0f, 1f, 0f, 1f);
		colors.selectedColor = new Color (1f, 0f, 0f, 1f);
		button.colors = colors;
		go.SetActive (true);
		var list = ScriptableObject.CreateInstance<MenuSavesList> ();
		button.SetSaveIndex (list, 2);

		list.eventSlot = 2;
		Engine.Frames (10);
		Assert.Equal (colors.selectedColor, image.canvasRenderer.GetColor ());
		list.eventSlot = 1;
		Engine.Frames (10);
		Assert.Equal (colors.normalColor, image.canvasRenderer.GetColor ());

		// With the default input method, being selected in the event system does not count as
		// highlighted. With keyboard or controller input it does, and the highlighted colour
		// shows.
		EventSystem.current.SetSelectedGameObject (go);
		Assert.False (button.IsSaveHighlighted);
		EventSystem.current.SetSelectedGameObject (null);
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		EventSystem.current.SetSelectedGameObject (go);
		Assert.True (button.IsSaveHighlighted);
		Engine.Frames (10);
		Assert.Equal (colors.highlightedColor, image.canvasRenderer.GetColor ());
	}

	/// <summary>
	/// Clicking the Drawer menu toggle runs the Hotspot on the object with the same name. With no
	/// item selected it runs the use interaction; with the key selected it runs the interaction for
	/// invID 2, after which no item is selected.
	/// </summary>
	[Fact]
	public void J_ToggleHotspot ()
	{
		KickStarter.CreateGameEngine ();
		var logs = CaptureLog ();
		var canvas = new GameObject ("DeskCanvas").AddComponent<Canvas> ();
		var element = MakeElement<MenuToggle> ("Drawer");
		var menu = NewMenu ("Desk", null, element);
		menu.canvas = canvas;
		var drawer = new GameObject ("Drawer");
		drawer.SetActive (false);
		drawer.AddComponent<CustomToggle> ();
		var hotspot = drawer.AddComponent<Hotspot> ();
		hotspot.useButtons.Add (new AC.Button { assetFile = LoggingList ("open drawer") });
		hotspot.invButtons.Add (new AC.Button { invID = 2, assetFile = LoggingList ("key in drawer") });
		drawer.AddComponent<ToggleInvHandler> ().canvas = canvas;
		drawer.SetActive (true);
		var key = new InvItem (2, "Key");
		KickStarter.runtimeInventory.localItems.Add (key);

		// The menu is fetched by name here, and it is the same menu as the one built above.
		element.ProcessClick (PlayerMenus.GetMenuWithName ("Desk"), 0, MouseState.SingleClick);
		Engine.Frame ();
		Assert.Contains (logs, l => l.Contains ("open drawer"));

		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		KickStarter.runtimeInventory.SelectItem (key);
		element.ProcessClick (menu, 0, MouseState.SingleClick);
		Engine.Frame ();
		Assert.Contains (logs, l => l.Contains ("key in drawer"));
		Assert.Null (KickStarter.runtimeInventory.SelectedItem);
	}

	/// <summary>
	/// Dropping a held item with SetNull does nothing unless the toggle is highlighted. When it is,
	/// the item's unhandled action list runs and the highlight is cleared.
	/// </summary>
	[Fact]
	public void J_ToggleHotspot_ItemDroppedOnHighlightedToggle ()
	{
		KickStarter.CreateGameEngine ();
		var logs = CaptureLog ();
		var drawer = new GameObject ("Drawer");
		drawer.SetActive (false);
		var toggle = drawer.AddComponent<CustomToggle> ();
		var hotspot = drawer.AddComponent<Hotspot> ();
		drawer.AddComponent<ToggleInvHandler> ();
		drawer.SetActive (true);
		var coin = new InvItem (5, "Coin") { unhandledActionList = LoggingList ("coin does nothing") };
		KickStarter.runtimeInventory.localItems.Add (coin);

		KickStarter.runtimeInventory.SelectItem (coin);
		KickStarter.runtimeInventory.SetNull ();
		Engine.Frame ();
		Assert.DoesNotContain (logs, l => l.Contains ("coin does nothing"));

		KickStarter.runtimeInventory.SelectItem (coin);
		toggle.isHighlighted = true;
		KickStarter.runtimeInventory.SetNull ();
		Engine.Frame ();
		Assert.Contains (logs, l => l.Contains ("coin does nothing"));
		Assert.False (toggle.isHighlighted);
	}

	/// <summary>
	/// LoadSaves enters the Cutscene state first, then closes Pause and the wait menu, opens
	/// SaveLoad and runs ShowSavesLoadWait. After one frame, Pause has no long operation running.
	/// </summary>
	[Fact]
	public void J_OpenSaveLoad ()
	{
		KickStarter.CreateGameEngine ();
		var logs = CaptureLog ();
		new GameObject ("SceneSettings").AddComponent<SceneSettings> ();
		var saveLoad = NewMenu ("SaveLoad", null, MakeElement<MenuSavesList> ("SavesList"));
		var pause = NewMenu ("Pause", null);
		var wait = NewMenu ("SavesLoadWait", null);
		pause.TurnOn (false);
		wait.TurnOn (false);
		var go = new GameObject ("Preparation");
		var preparation = go.AddComponent<SaveLoadPreparation> ();
		preparation.ShowSavesLoadWait = go.AddComponent<CallAL> ();
		preparation.ShowSavesLoadWait.ALToRun = LoggingList ("wait menu shown");

		var states = new List<GameState> ();
		// Recording every entered state lets the first one be checked afterwards.
		KickStarter.eventManager.OnEnterGameState += states.Add;

		preparation.LoadSaves ();
		Engine.Frame ();
		Assert.Equal (GameState.Cutscene, states[0]);
		Assert.True (pause.IsOff ());
		Assert.True (wait.IsOff ());
		Assert.True (saveLoad.IsOn ());
		Assert.False (pause.isRunningLongOperation);
		Assert.Contains (logs, l => l.Contains ("wait menu shown"));
	}

	/// <summary>
	/// Without a MenuSavesList element in SaveLoad, LoadSaves leaves the menus and the game state
	/// as they were.
	/// </summary>
	[Fact]
	public void J_OpenSaveLoad_NeedsASavesList ()
	{
		KickStarter.CreateGameEngine ();
		var saveLoad = NewMenu ("SaveLoad", null, MakeElement<MenuButton> ("Back"));
		var pause = NewMenu ("Pause", null);
		pause.TurnOn (false);
		new GameObject ("Preparation").AddComponent<SaveLoadPreparation> ().LoadSaves ();

		Assert.True (pause.IsOn ());
		Assert.True (saveLoad.IsOff ());
		Assert.NotEqual (GameState.Cutscene, KickStarter.stateHandler.gameState);
	}

	/// <summary>
	/// Builds the local variables the save panels read and write. SelectedSaveSlot starts at -1,
	/// the same value SelectSave writes when no save is found.
	/// </summary>
	static Variables SaveVariables (string mode)
	{
		var variables = new GameObject ("SaveVars").AddComponent<Variables> ();
		variables.vars.Add (new GVar (0) { label = "Mode", type = VariableType.String, textVal = mode });
		variables.vars.Add (new GVar (1) { label = "SelectedSaveSlot", val = -1 });
		variables.vars.Add (new GVar (2) { label = "SaveName", type = VariableType.String });
		variables.vars.Add (new GVar (3) { label = "SaveDay" });
		variables.vars.Add (new GVar (4) { label = "SaveDateTime", type = VariableType.String });
		variables.vars.Add (new GVar (5) { label = "SaveError", type = VariableType.String });
		return variables;
	}

	/// <summary>
	/// Wires a ShowSaveGame to the variables, with logging action lists for its two callbacks and a
	/// screenshot view limited to 100 by 100.
	/// </summary>
	static ShowSaveGame SavePanel (GameObject go, Variables variables)
	{
		var panel = go.AddComponent<ShowSaveGame> ();
		panel.Variables = variables;
		panel.OnTextsChanged = go.AddComponent<CallAL> ();
		panel.OnTextsChanged.ALToRun = LoggingList ("texts changed");
		panel.OnResetSaveText = go.AddComponent<CallAL> ();
		panel.OnResetSaveText.ALToRun = LoggingList ("save text reset");
		var shot = new GameObject ("Screenshot").AddComponent<SaveGameScreenshot> ();
		shot.Image = shot.gameObject.AddComponent<RawImage> ();
		shot.Border = new GameObject ("Border").AddComponent<VerticalLayoutGroup> ();
		shot.MaxSize = new Vector2Int (100, 100);
		panel.SaveGameScreenshot = shot;
		return panel;
	}

	/// <summary>
	/// With no slot chosen, the first save gets ID 1 and the translated "Unnamed" label, and its
	/// screenshot is 640 wide like the screen. No save file handler exists, so the error text lands
	/// in SaveError and the failure list runs instead of the success list.
	/// </summary>
	[Fact]
	public void J_SaveGame ()
	{
		KickStarter.CreateGameEngine ();
		Engine.SetScreen (640, 360);
		var logs = CaptureLog ();
		var variables = SaveVariables ("Save");
		var go = new GameObject ("SaveMenu");
		go.SetActive (false);
		SavePanel (go, variables);
		var save = go.AddComponent<SaveGame> ();
		save.Variables = variables;
		foreach (var name in new[] { "saved", "save failed", "saving" })
		{
			var call = go.AddComponent<CallAL> ();
			call.ALToRun = LoggingList (name);
			// Each of the three names becomes the logging list of one callback.
			if (name == "saved") save.OnSaveSuccessful = call;
			else if (name == "save failed") save.OnSaveFailed = call;
			else save.ShowSaveWait = call;
		}
		save.UnnamedSaveName = go.AddComponent<SingleTranslationText> ();
		save.UnnamedSaveName.Translated.Text = "Unnamed";
		go.SetActive (true);
		Engine.Frame ();
		var saving = new List<SaveFile> ();
		KickStarter.eventManager.OnBeforeSaving += saving.Add;

		save.Save ();
		Engine.Frame ();
		Assert.Equal (1, saving[0].saveID);
		Assert.Equal ("Unnamed", saving[0].label);
		Assert.Equal (640, saving[0].screenShot.width);
		Assert.Equal ("No save file handler is installed.", variables.GetVariable ("SaveError").TextValue);
		Assert.Contains (logs, l => l.Contains ("saving"));
		Assert.Contains (logs, l => l.Contains ("save failed"));
		Assert.DoesNotContain (logs, l => l.EndsWith ("saved"));

		// A chosen slot and name are used as given, so the next save gets ID 3.
		variables.GetVariable ("SelectedSaveSlot").IntegerValue = 3;
		variables.GetVariable ("SaveName").TextValue = "Before the party";
		save.Save ();
		Assert.Equal (3, saving[1].saveID);

		// The success list runs only once OnFinishSaving is raised for the save.
		KickStarter.eventManager.Call_OnFinishSaving (saving[1]);
		Engine.Frame ();
		Assert.Contains (logs, l => l.EndsWith ("saved"));
	}

	/// <summary>
	/// With one found save holding a 200 by 100 screenshot, the panel selects slot 0 within three
	/// frames. It copies the save's name, day and date into the variables and runs OnTextsChanged.
	/// </summary>
	[Fact]
	public void J_SaveSlotPanel ()
	{
		KickStarter.CreateGameEngine ();
		var logs = CaptureLog ();
		var list = MakeElement<MenuSavesList> ("SavesList");
		NewMenu ("SaveLoad", null, list);
		var shot = new Texture2D (200, 100);
		KickStarter.saveSystem.foundSaveFiles.Add (new SaveFile (0, 0, "Old save", "Save_0.save", false, shot) { inGameDay = 2, dateTime = new System.DateTime (2020, 5, 1, 10, 30, 0) });
		var variables = SaveVariables ("Load");
		var go = new GameObject ("LoadMenu");
		go.SetActive (false);
		var panel = SavePanel (go, variables);
		go.SetActive (true);
		Engine.Frames (3);

		Assert.Equal (0, variables.GetVariable ("SelectedSaveSlot").IntegerValue);
		Assert.Equal ("Old save", variables.GetVariable ("SaveName").TextValue);
		Assert.Equal (2, variables.GetVariable ("SaveDay").IntegerValue);
		Assert.NotEqual ("", variables.GetVariable ("SaveDateTime").TextValue);
		Assert.Same (shot, panel.SaveGameScreenshot.Image.texture);
		// The border is scaled to fit MaxSize: 200 × 0.5 = 100 and 100 × 0.5 = 50.
		Assert.Equal (new Vector2 (100f, 50f), panel.SaveGameScreenshot.Border.GetComponent<RectTransform> ().sizeDelta);
		Assert.Contains (logs, l => l.Contains ("texts changed"));

		// Selecting a slot with no save resets the variables to -1 and "" and removes the
		// screenshot texture.
		panel.SelectSave (1);
		Assert.Equal (-1, variables.GetVariable ("SelectedSaveSlot").IntegerValue);
		Assert.Equal ("", variables.GetVariable ("SaveName").TextValue);
		Assert.Null (panel.SaveGameScreenshot.Image.texture);
	}

	/// <summary>
	/// At first, a matching save placed in foundSaveFiles does not make the Continue button
	/// visible. After GatherSaveFiles and adding the save again, it appears, and OnDeleteSave with
	/// the list cleared hides it.
	/// </summary>
	[Fact]
	public void J_MainMenuContinue ()
	{
		KickStarter.CreateGameEngine ();
		var button = MakeElement<MenuButton> ("ContinueButton");
		button.isVisible = false;
		NewMenu ("MainMenu", null, button);
		new GameObject ("SceneSettings").AddComponent<SceneSettings> ().isMenuScene = true;
		KickStarter.saveSystem.foundSaveFiles.Add (new SaveFile (2, 0, "Save 2", "Save_2.save", false, (Texture2D)null));
		Options.optionsData.lastSaveID = 2;
		new GameObject ("MainMenu").AddComponent<SetMainMenuSettings> ();
		Engine.Frames (2);
		Assert.False (button.IsVisible);

		_ = KickStarter.saveSystem.GatherSaveFiles ();
		KickStarter.saveSystem.foundSaveFiles.Add (new SaveFile (2, 0, "Save 2", "Save_2.save", false, (Texture2D)null));
		Engine.Frames (2);
		Assert.True (button.IsVisible);

		KickStarter.saveSystem.foundSaveFiles.Clear ();
		KickStarter.eventManager.Call_OnDeleteSave ();
		Engine.Frames (2);
		Assert.False (button.IsVisible);
	}

	/// <summary>
	/// With IsDemo 1, the button stays hidden even though the last save is present.
	/// </summary>
	[Fact]
	public void J_MainMenuContinue_HiddenInTheDemo ()
	{
		KickStarter.CreateGameEngine ();
		AddGlobal (4, "IsDemo", 1);
		var button = MakeElement<MenuButton> ("ContinueButton");
		NewMenu ("MainMenu", null, button);
		_ = KickStarter.saveSystem.GatherSaveFiles ();
		KickStarter.saveSystem.foundSaveFiles.Add (new SaveFile (2, 0, "Save 2", "Save_2.save", false, (Texture2D)null));
		Options.optionsData.lastSaveID = 2;
		new GameObject ("MainMenu").AddComponent<SetMainMenuSettings> ();
		Engine.Frames (2);
		Assert.False (button.IsVisible);
	}

	/// <summary>
	/// Toggling the menu element writes both NoSpeechTimeout and the speech manager's
	/// displayForever. ResetToDefault turns both off and unchecks the toggle after a frame.
	/// </summary>
	[Fact]
	public void J_NoSpeechTimeout ()
	{
		KickStarter.CreateGameEngine ();
		GVar noTimeout = AddGlobal (6, "NoSpeechTimeout", 1);
		var toggle = MakeElement<MenuToggle> ("NoSpeechTimeout");
		var canvas = new GameObject ("Options").AddComponent<Canvas> ();
		var ui = new GameObject ("NoSpeechTimeout").AddComponent<Toggle> ();
		ui.transform.SetParent (canvas.transform);
		// The UI toggle has the element's name and sits under the menu's canvas.
		NewMenu ("Options", canvas, toggle).TurnOn (false);
		var setting = new GameObject ("NoTimeout").AddComponent<SetNoSpeechTimeout> ();
		Engine.Frame ();

		// The open menu shows the saved option, so the first click turns it off.
		ui.OnSubmit (null);
		Assert.False (noTimeout.BooleanValue);
		ui.OnSubmit (null);
		Assert.True (noTimeout.BooleanValue);
		Assert.True (KickStarter.speechManager.displayForever);
		setting.ResetToDefault ();
		Engine.Frame ();
		Assert.False (ui.isOn);
		Assert.False (noTimeout.BooleanValue);
		Assert.False (KickStarter.speechManager.displayForever);
	}

	/// <summary>
	/// The cursor canvas and the fade canvas move between the UI and Cursor sorting layers. With
	/// ShouldFadeBeOnTop false, both start on UI, and pausing moves the cursor canvas to Cursor.
	/// </summary>
	[Fact]
	public void J_ScreenFadeOrdering ()
	{
		KickStarter.CreateGameEngine ();
		ScreenFadeOrdering.ShouldFadeBeOnTop = false;
		var cursor = new GameObject ("Cursor").AddComponent<UnityUICursor> ();
		cursor.canvas = new GameObject ("CursorCanvas").AddComponent<Canvas> ();
		var canvas = new GameObject ("FadeCanvas").AddComponent<Canvas> ();
		var fade = new GameObject ("Fade").AddComponent<Image> ();
		fade.transform.SetParent (canvas.transform);
		fade.color = new Color (0f, 0f, 0f, 0.5f);
		fade.gameObject.AddComponent<ScreenFadeOrdering> ();
		Engine.Frame ();
		Assert.Equal ("UI", cursor.canvas.sortingLayerName);
		Assert.Equal ("UI", canvas.sortingLayerName);

		KickStarter.stateHandler.gameState = GameState.Paused;
		Engine.Frame ();
		Assert.Equal ("Cursor", cursor.canvas.sortingLayerName);
		KickStarter.stateHandler.gameState = GameState.Normal;
		fade.color = new Color (0f, 0f, 0f, 0f);
		// With a transparent fade and the flag set, both canvases are on Cursor.
		ScreenFadeOrdering.ShouldFadeBeOnTop = true;
		Engine.Frame ();
		Assert.Equal ("Cursor", cursor.canvas.sortingLayerName);
		Assert.Equal ("Cursor", canvas.sortingLayerName);
		// ShouldFadeBeOnTop is static, so it is set back to false for later tests.
		ScreenFadeOrdering.ShouldFadeBeOnTop = false;
	}

	/// <summary>
	/// With keyboard or controller input, the group's buttons keep automatic navigation while no
	/// menu with a higher navigation order is on. Turning such a menu on sets them to None. Turning
	/// it off restores Automatic, and ForceSelectOnEnable then selects the first button within two
	/// frames.
	/// </summary>
	[Fact]
	public void J_NavigationOrder ()
	{
		KickStarter.CreateGameEngine ();
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		new GameObject ("EventSystem").AddComponent<EventSystem> ();
		var group = new GameObject ("Options");
		group.SetActive (false);
		var order = group.AddComponent<SelectableNavigationOrder> ();
		order.NavigationOrder = 1;
		order.ForceSelectOnEnable = true;
		var first = new GameObject ("First").AddComponent<Button> ();
		var second = new GameObject ("Second").AddComponent<Button> ();
		first.transform.SetParent (group.transform);
		second.transform.SetParent (group.transform);
		group.SetActive (true);
		Engine.Frames (2);
		Assert.Equal (Navigation.Mode.Automatic, second.navigation.mode);

		var popup = NewMenu ("Popup", null);
		popup.navigationOrder = 2;
		popup.TurnOn (false);
		Assert.Equal (Navigation.Mode.None, first.navigation.mode);
		Assert.Equal (Navigation.Mode.None, second.navigation.mode);

		// Selection is cleared first, so the later check shows the reselection.
		EventSystem.current.SetSelectedGameObject (null);
		popup.TurnOff (false);
		Assert.Equal (Navigation.Mode.Automatic, second.navigation.mode);
		Engine.Frames (2);
		Assert.Same (first.gameObject, EventSystem.current.currentSelectedGameObject);
	}

	/// <summary>
	/// With the default mouse input, the buttons get no navigation mode at all.
	/// </summary>
	[Fact]
	public void J_NavigationOrder_OffWithMouse ()
	{
		KickStarter.CreateGameEngine ();
		var group = new GameObject ("Options");
		var button = new GameObject ("First").AddComponent<Button> ();
		button.transform.SetParent (group.transform);
		group.AddComponent<SelectableNavigationOrder> ().NavigationOrder = 5;
		Engine.Frame ();
		Assert.Equal (Navigation.Mode.None, button.navigation.mode);
	}

	/// <summary>
	/// SetupUIRenderCam is found by name in the assembly of Cameras and configured through
	/// reflection. The canvas uses the render camera when enabled, the scroll camera in the listed
	/// Street scene, and the render camera again after MoveToCamera (false).
	/// </summary>
	[Fact]
	public void J_UIRenderCam ()
	{
		var render = new GameObject ("CamRender").AddComponent<Camera> ();
		var scroll = new GameObject ("CamScroll").AddComponent<Camera> ();
		var go = new GameObject ("HudCanvas");
		go.SetActive (false);
		var canvas = go.AddComponent<Canvas> ();
		var type = typeof (Cameras).Assembly.GetType ("SetupUIRenderCam");
		var setup = go.AddComponent (type);
		type.GetField ("PlaceOnScrollCam").SetValue (setup, true);
		type.GetField ("OnlyOnScrollCamInScenes").SetValue (setup, new[] { "Street" });
		// All three objects are kept across scene loads, so the canvas and both cameras still
		// exist after the load.
		Object.DontDestroyOnLoad (go);
		Object.DontDestroyOnLoad (render.gameObject);
		Object.DontDestroyOnLoad (scroll.gameObject);
		go.SetActive (true);
		Assert.Same (render, canvas.worldCamera);

		UnityEngine.SceneManagement.SceneManager.LoadScene ("Street");
		Engine.Frame ();
		Assert.Same (scroll, canvas.worldCamera);

		type.GetMethod ("MoveToCamera").Invoke (setup, new object[] { false });
		Assert.Same (render, canvas.worldCamera);
	}

	/// <summary>
	/// While the assigned speaker talks, the sprite flickers with alpha between 0.5 and 1, taking 4
	/// to 6 distinct colours over 30 frames. Another character's speech leaves it transparent, and
	/// it is transparent again within 12 frames after the line ends.
	/// </summary>
	[Fact]
	public void J_SpeakerLights ()
	{
		KickStarter.CreateGameEngine ();
		var radio = new GameObject ("Radio").AddComponent<NPC> ();
		var clerk = new GameObject ("Clerk").AddComponent<NPC> ();
		var go = new GameObject ("RadioLights");
		go.SetActive (false);
		var sprite = go.AddComponent<SpriteRenderer> ();
		go.AddComponent<SpeakerLights> ().Speaker = radio;
		go.SetActive (true);
		sprite.color = new Color (0f, 0f, 0f, 0f);

		KickStarter.dialog.StartDialog (clerk, "Hello?");
		Engine.Frames (12);
		Assert.Equal (new Color (0f, 0f, 0f, 0f), sprite.color);

		KickStarter.dialog.StartDialog (radio, "Breaking news tonight.");
		var seen = new HashSet<Color> ();
		for (int i = 0; i < 30; i++)
		{
			Engine.Frame ();
			seen.Add (sprite.color);
			Assert.InRange (sprite.color.a, 0.5f, 1f);
		}
		Assert.InRange (seen.Count, 4, 6);

		KickStarter.dialog.EndSpeechByCharacter (radio);
		Engine.Frames (12);
		Assert.Equal (new Color (0f, 0f, 0f, 0f), sprite.color);
	}

	/// <summary>
	/// Tasks reports the Task note type, and in a debug build DebugUnlockAll logs its unlocking
	/// message.
	/// </summary>
	[Fact]
	public void J_TaskNotes ()
	{
		var tasks = new Tasks ();
		Assert.Equal (eNoteType.Task, tasks.GetNoteType ());
		var logs = CaptureLog ();
		Debug.isDebugBuild = true;
		tasks.DebugUnlockAll ();
		Assert.Contains ("Log: Unlocking all tasks!", logs);
	}

	/// <summary>
	/// The bar sizes itself to the selected Text: its width is the text's preferred width plus 1,
	/// and its own height of 3 is kept. With no selection, or while paused, its size is zero.
	/// </summary>
	[Fact]
	public void J_SelectedTextBar ()
	{
		KickStarter.CreateGameEngine ();
		new GameObject ("EventSystem").AddComponent<EventSystem> ();
		var option = new GameObject ("Option").AddComponent<Text> ();
		option.text = "Continue";
		option.rectTransform.sizeDelta = new Vector2 (60f, 10f);
		option.transform.position = new Vector3 (100f, 50f, 0f);
		var bar = new GameObject ("Bar").AddComponent<RectTransform> ();
		bar.sizeDelta = new Vector2 (5f, 3f);
		bar.anchoredPosition = new Vector2 (-2f, 0f);
		bar.gameObject.AddComponent<SizeImageToSelectedTextWidth> ();
		Engine.Frame ();
		Assert.Equal (Vector2.zero, bar.sizeDelta);

		EventSystem.current.SetSelectedGameObject (option.gameObject);
		Engine.Frame ();
		Assert.Equal (new Vector2 (option.preferredWidth + 1f, 3f), bar.sizeDelta);
		// The expected x is the text's 100 plus PixelSize times (-2 - 31), where -2 is the bar's
		// own anchored x.
		Assert.Equal (100f + Utility.PixelSize * (-2f - 31f), bar.position.x, 4);

		KickStarter.stateHandler.gameState = GameState.Paused;
		Engine.Frame ();
		Assert.Equal (Vector2.zero, bar.sizeDelta);
	}

	/// <summary>
	/// Builds one vent with one second of pre-steam and two of full steam. The particle system,
	/// animator, hole collider and both sounds are assigned before the object is activated.
	/// </summary>
	static Vent MakeVent (Transform parent)
	{
		var go = new GameObject ("Vent");
		go.SetActive (false);
		go.transform.SetParent (parent);
		var vent = go.AddComponent<Vent> ();
		vent.PreSteamDuration = 1f;
		vent.FullSteamDuration = 2f;
		vent.PreSteam = new GameObject ("PreSteam").AddComponent<ParticleSystem> ();
		vent.PreSteam.transform.SetParent (go.transform);
		vent.FullSteam = go.AddComponent<Animator> ();
		vent.NavMeshHole = go.AddComponent<PolygonCollider2D> ();
		vent.PreSteamAudio = new GameObject ("PreSteamAudio").AddComponent<Sound> ();
		vent.FullSteamAudio = new GameObject ("FullSteamAudio").AddComponent<Sound> ();
		go.SetActive (true);
		return vent;
	}

	/// <summary>
	/// Sets up a scene with a navigation mesh and a Vents group whose MinTime and MaxTime are both
	/// 10. It holds one vent and a tracked character set as DoNotStunCharacter.
	/// </summary>
	static Vents MakeVents (out Vent vent, out NavigationMesh navMesh)
	{
		KickStarter.CreateGameEngine ();
		var scene = new GameObject ("SceneSettings").AddComponent<SceneSettings> ();
		scene.navMesh = navMesh = new GameObject ("NavMesh").AddComponent<NavigationMesh> ();
		var vents = new GameObject ("Vents").AddComponent<Vents> ();
		vents.MinTime = vents.MaxTime = 10f;
		var andrea = new GameObject ("Andrea");
		andrea.AddComponent<NPC> ();
		vents.DoNotStunCharacter = andrea.AddComponent<VentTrackingCharacter> ();
		vent = MakeVent (vents.transform);
		Engine.Frame ();
		return vents;
	}

	/// <summary>
	/// One vent cycle: pre-steam with the collider added as a nav mesh hole, then full steam with
	/// the animator's IsActive set, then all of it undone.
	/// </summary>
	[Fact]
	public void J_VentCycle ()
	{
		Vents vents = MakeVents (out Vent vent, out NavigationMesh navMesh);
		Assert.False (vent.PreSteam.gameObject.activeSelf);

		vents.StartVents ();
		Assert.True (vent.IsActive);
		Assert.True (vent.PreSteam.gameObject.activeSelf);
		Assert.Contains (vent.NavMeshHole, navMesh.polygonColliderHoles);
		Assert.False (vent.IsShootingFullSteam);

		// After 62 frames the vent has passed its one second of pre-steam into full steam. After
		// 121 more, its two seconds of full steam are over.
		Engine.Frames (62);
		Assert.True (vent.IsShootingFullSteam);
		Assert.True (vent.FullSteam.GetBool ("IsActive"));
		Engine.Frames (121);
		Assert.False (vent.IsActive);
		Assert.False (vent.FullSteam.GetBool ("IsActive"));
		Assert.DoesNotContain (vent.NavMeshHole, navMesh.polygonColliderHoles);
		Assert.False (vent.PreSteam.gameObject.activeSelf);

		// After 540 more frames, the next cycle has started.
		Engine.Frames (540);
		Assert.True (vent.IsActive);
		// StopVents does not halt the running vent, which is still active 200 frames later. Reset
		// turns it off and removes the hole.
		vents.StopVents ();
		Engine.Frames (200);
		Assert.True (vent.IsActive);
		vents.Reset ();
		Assert.False (vent.IsActive);
		Assert.DoesNotContain (vent.NavMeshHole, navMesh.polygonColliderHoles);
	}

	/// <summary>
	/// After a trigger call from the protected character on the vent's object, StartVents skips
	/// that vent. A second call with triggerType 2 lets the vent fire again within 601 frames.
	/// </summary>
	[Fact]
	public void J_VentCycle_SkipsTheVentUnderTheCharacter ()
	{
		Vents vents = MakeVents (out Vent vent, out NavigationMesh navMesh);
		var trigger = vent.gameObject.AddComponent<AC_Trigger> ();
		KickStarter.eventManager.Call_OnRunTrigger (trigger, vents.DoNotStunCharacter.gameObject);

		vents.StartVents ();
		Assert.False (vent.IsActive);
		trigger.triggerType = 2;
		KickStarter.eventManager.Call_OnRunTrigger (trigger, vents.DoNotStunCharacter.gameObject);
		Engine.Frames (601);
		Assert.True (vent.IsActive);
	}
}
