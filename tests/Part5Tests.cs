// Jobs of ../shared/jobs/part5.md.
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Part5Tests : EngineTest
{
	[Fact]
	public void J_SimulatedMemory ()
	{
		var memory = new SimulatedMemory ();
		memory.SetLockedMemory (0, 0, "AB");
		Assert.Equal (66, memory.GetValue (0, 1));

		memory.SetMemory (0, 1, 7);
		Assert.Equal (66, memory.GetValue (1));
		memory.UnlockMemory (0, 0, 2);
		memory.SetMemory (0, 1, 7);
		Assert.Equal (7, memory.GetValue (0, 1));

		var copy = new SimulatedMemory ();
		Assert.False (copy.MemoryEquals (memory));
		copy.CopyState (memory);
		Assert.True (copy.MemoryEquals (memory));
	}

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

	[Fact]
	public void J_ToggleSpriteSwap ()
	{
		var go = new GameObject ("Toggle");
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

		swap.enabled = false;
		toggle.isOn = false;
		Assert.True (toggle.targetGraphic.enabled);
	}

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

	[Fact]
	public void J_ScreenEffect ()
	{
		var go = new GameObject ("RenderCam");
		go.AddComponent<Camera> ();
		var effect = go.AddComponent<ScreenEffect> ();
		effect.Material = new Material (Shader.Find ("Hidden/Effect"));
		Engine.Frame ();

		effect.AddStrength (0.5f);
		Engine.Frame (1f);
		Assert.True (effect.IsOn);
		Engine.Frame (1f);
		Assert.Equal (0.1f, effect.Material.GetFloat ("_Strength"), 4);

		effect.AddStrength (2f);
		Assert.Equal (1f, effect.TargetStrength);
		effect.AddStrength (-1f);
		Engine.Frame (1f);
		Assert.Equal (0.05f, effect.Material.GetFloat ("_Strength"), 4);
		Assert.False (effect.IsOn);
		Assert.Equal (0f, effect.TargetStrength);
	}

	[Fact]
	public void J_NavFallback ()
	{
		var from = new GameObject ("From").AddComponent<Button> ();
		var chosen = new GameObject ("Chosen").AddComponent<Button> ();
		var found = new GameObject ("Found").AddComponent<Button> ();

		Assert.Same (chosen, from.GetNavInteractable (chosen, found));
		Assert.Same (found, from.GetNavInteractable (null, found));

		chosen.interactable = false;
		Assert.Same (found, from.GetNavInteractable (chosen, found));

		chosen.interactable = true;
		chosen.gameObject.SetActive (false);
		Assert.Same (found, from.GetNavInteractable (chosen, found));
	}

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
		Assert.Equal (new Vector2 (-10f, 1f), arrow.rectTransform.anchoredPosition);
		Engine.Frame (0.5f);
		Assert.Equal (-10f + Mathf.Cos (1f), arrow.rectTransform.anchoredPosition.x, 4);

		placement.SetColor (new Color (1f, 0f, 0f, 1f));
		Assert.Equal (new Color (1f, 0f, 0f, 1f), arrow.color);
		placement.Hide ();
		Assert.False (arrow.gameObject.activeSelf);
	}

	[Fact]
	public void J_AnimatorStateParams ()
	{
		var animator = new GameObject ("Door").AddComponent<Animator> ();
		animator.SetBool ("Reset", true);
		var onEnter = ScriptableObject.CreateInstance<SetBoolOnEnter> ();
		onEnter.ParameterName = "Reset";
		var onExit = ScriptableObject.CreateInstance<SetIntOnExit> ();
		onExit.ParameterName = "Stage";
		onExit.Value = 3;

		onExit.OnStateEnter (animator, default, 0);
		Assert.Equal (0, animator.GetInteger ("Stage"));
		onEnter.OnStateEnter (animator, default, 0);
		Assert.False (animator.GetBool ("Reset"));
		onExit.OnStateExit (animator, default, 0);
		Assert.Equal (3, animator.GetInteger ("Stage"));
	}

	[Fact]
	public void J_SlideTransform ()
	{
		var slider = new GameObject ("Crate").AddComponent<SlideTransform> ();
		var target = new GameObject ("Spot");
		target.transform.position = new Vector3 (4f, 2f, 0f);

		slider.Slide (target, 2f);
		target.transform.position = Vector3.zero;
		Engine.Frame (1f);
		Assert.NotEqual (Vector3.zero, slider.transform.position);
		Assert.NotEqual (new Vector3 (4f, 2f, 0f), slider.transform.position);
		Engine.Frame (1f);
		Assert.Equal (new Vector3 (4f, 2f, 0f), slider.transform.position);
	}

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
		Assert.False (a.enabled);

		Assert.True (Engine.RunUntil (() => a.enabled, 40));
		Assert.True (b.enabled);
		float on = Time.time;
		Assert.True (Engine.RunUntil (() => !a.enabled, 70));
		Assert.InRange (Time.time - on, 0.99f, 1.05f);
		Assert.False (b.enabled);
		on = Time.time;
		Assert.True (Engine.RunUntil (() => a.enabled, 40));
		Assert.InRange (Time.time - on, 0.49f, 0.55f);
	}

	[Fact]
	public void J_SpriteScroll ()
	{
		var go = new GameObject ("Clouds");
		go.transform.localPosition = new Vector3 (0.5f, 0f, 0f);
		go.AddComponent<SpriteRenderer> ().sprite = Sprite.Create (new Texture2D (104, 8), new Rect (0f, 0f, 104f, 8f), new Vector2 (0.5f, 0.5f), 10f);
		go.AddComponent<SpriteScroll> ().spriteSpeed = -1f;

		Engine.Frame (1f);
		Assert.Equal (9.5f, go.transform.localPosition.x, 4);
		Engine.Frame (1f);
		Assert.Equal (8.5f, go.transform.localPosition.x, 4);
	}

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
		Assert.Equal ((Vector4)sun.LightColor, Shader.GetGlobalVector ("_SunColor"));
	}

	class LabelFont : ExternallySetFont
	{
		public override Font CurrentFont { get { return Text.font; } set { Text.font = value; } }
	}

	[Fact]
	public void J_TextBottomAnimator ()
	{
		var go = new GameObject ("TextBottom");
		go.SetActive (false);
		var animator = go.AddComponent<TextBottomAnimator> ();
		var label = new GameObject ("Label");
		label.transform.SetParent (go.transform);
		var text = label.AddComponent<Text> ();
		label.AddComponent<LabelFont> ();
		go.SetActive (true);

		var font = new Font ("Typewriter");
		animator.SetFont (font);
		Assert.Same (font, text.font);
	}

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

		display.ShowRandomNumbers ();
		Engine.Frame ();
		TimerData shown = random.UpdateTime ();
		Assert.Equal (shown.Hours, display.HoursText.text);
		Assert.Equal (shown.Seconds, display.SecondsText.text);
		Assert.Matches ("^[0-9][0-9]$", display.MinutesText.text);
	}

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
		Assert.Equal (6, vertices.Count);
		Assert.Equal (new Vector3 (-14f, -16f, 0f), vertices[0].position);
		Assert.Equal (new Vector3 (18f, 16f, 0f), vertices[2].position);

		image.RetainSpriteSize = false;
		image.SetAllDirty ();
		Engine.Frame ();
		Assert.Equal (new Vector3 (-50f, -50f, 0f), image.canvasRenderer.vertices[0].position);
	}

	[Fact]
	public void J_Volumes ()
	{
		Assert.Equal (2.5f, Volumes.GetVolume (AudioClip.Create ("PickupItem", 100, 1, 44100, false)));
		Assert.Equal (1f, Volumes.GetVolume (AudioClip.Create ("pickupitem", 100, 1, 44100, false)));
	}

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

		Engine.Frame (0.25f);
		Assert.Equal (new[] { 1.5f, 3f, 4.5f, -1f, -1f }, sprite.material.GetFloatArray ("_RipplesTime"));
		Assert.Equal (new Vector4 (1f, 2f, 0f, 0f), sprite.material.GetVector ("_RippleStartPosition"));

		ripples.StartRipple ();
		Engine.Frame (0.25f);
		Engine.Frame (0.5f);
		Assert.Equal (new[] { 2.25f, 3.75f, -1f, 0.75f, -1f }, sprite.material.GetFloatArray ("_RipplesTime"));

		ripples.StartRipple ();
		ripples.StartRipple ();
		Engine.Frame (0.25f);
		Assert.Equal (new[] { 0.25f, 4f, -1f, 1f, 0.25f }, sprite.material.GetFloatArray ("_RipplesTime"));
	}
}
