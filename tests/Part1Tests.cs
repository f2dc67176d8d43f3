// Jobs of ../shared/jobs/part1.md.
using System.Collections;
using System.Collections.Generic;
using AC;
using PowerTools;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Xunit;

public class Part1Tests : EngineTest
{
	[Fact]
	public void J_SpeedCurves ()
	{
		var curves = ScriptableObject.CreateInstance<MovementSpeedCurves> ();
		curves.N = AnimationCurve.Linear (0f, 0f, 1f, 1f);
		curves.NE = AnimationCurve.Linear (0f, 2f, 1f, 4f);

		Assert.Equal (3f, curves.GetSpeed (0.5f, "UR"), 3);
		Assert.Equal (0.5f, curves.GetSpeed (0.5f, "U"), 3);
		Assert.Equal (1f, curves.GetSpeed (0.5f, "X"));
	}

	[Fact]
	public void J_UIAlign ()
	{
		var go = new GameObject ("Corner");
		var align = go.AddComponent<AutoAlignAspectWithPivot> ();
		align.align = AutoAlignAspectWithPivot.Align.AlignUpRight;
		align.Offset = new Vector2 (10f, 20f);
		Engine.Frame ();

		var rect = go.GetComponent<RectTransform> ();
		Assert.Equal (new Vector2 (1f, 1f), rect.pivot);
		Assert.Equal (new Vector2 (1f, 1f), rect.anchorMin);
		Assert.Equal (new Vector2 (-10f, -20f), rect.anchoredPosition);

		align.align = AutoAlignAspectWithPivot.Align.AlignDownLeft;
		Engine.Frame ();
		Assert.Equal (new Vector2 (10f, 20f), rect.anchoredPosition);
	}

	[Fact]
	public void J_UIAlign_KeepsTheOffsetOfAwake ()
	{
		var go = new GameObject ("Corner", typeof (RectTransform));
		go.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (7f, 3f);
		go.AddComponent<AutoAlignAspect> ();
		go.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (50f, 4f);
		Engine.Frame ();

		Assert.Equal (new Vector2 (7f, 4f), go.GetComponent<RectTransform> ().anchoredPosition);
	}

	[Fact]
	public void J_BehaviourSwitch ()
	{
		var target = new GameObject ("Target").AddComponent<AutoAlignAspectWithPivot> ();
		var host = new GameObject ("Switch");
		host.SetActive (false);
		var one = host.AddComponent<BehaviourSwitch> ();
		one.Behaviour = target;
		var many = host.AddComponent<BehavioursSwitch> ();
		many.Behaviours.Add (target);
		many.EnableOnStart = true;
		host.SetActive (true);

		Assert.True (target.enabled);
		Assert.True (many.IsEnabled);

		one.TurnOff ();
		Assert.False (target.enabled);
		Assert.True (many.IsEnabled);

		many.TurnOff ();
		many.TurnOn ();
		Assert.True (target.enabled);
	}

	static Sprite MakeSprite (string name)
	{
		var sprite = Sprite.Create (new Texture2D (4, 4) { name = name }, new Rect (0f, 0f, 4f, 4f), Vector2.zero);
		sprite.name = name;
		return sprite;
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
		child.SetActive (false);
		var switcher = child.AddComponent<AnimControllerSwitcher> ();
		switcher.RetrieveInParent = true;
		switcher.controller = replacement;
		child.SetActive (true);

		switcher.SwitchController ();
		Assert.Same (replacement, animator.runtimeAnimatorController);
		// SpriteAnim hands its default controller back when a clip stops.
		anim.Play (new AnimationClip { name = "Splash" });
		anim.Deactivate ();
		Assert.Same (replacement, animator.runtimeAnimatorController);

		switcher.RevertToOriginalController ();
		Assert.Same (original, animator.runtimeAnimatorController);
		anim.Play (new AnimationClip { name = "Splash" });
		anim.Deactivate ();
		Assert.Same (original, animator.runtimeAnimatorController);
	}

	class Animated : MonoBehaviour, IAnimatedObject
	{
		public float Elapsed;
		public int Hides;
		public bool IsAnimating { get; private set; }
		public float ElapsedNormalized => Elapsed;
		public void PreWarm (float offsetNormalized) { }
		public void Restart () { IsAnimating = true; Elapsed = 0f; }
		public void Hide () { Hides++; }

		public IEnumerator Animate ()
		{
			while (Elapsed < 1f)
			{
				yield return null;
				Elapsed += Time.deltaTime / 2f;
			}
			IsAnimating = false;
		}
	}

	[Fact]
	public void J_AnimPool ()
	{
		var pool = new GameObject ("Pool");
		var children = new List<Animated> ();
		for (int i = 0; i < 3; i++)
		{
			var child = new GameObject ("Bird" + i);
			child.transform.SetParent (pool.transform);
			children.Add (child.AddComponent<Animated> ());
		}
		var animator = pool.AddComponent<AnimatedObjectsPool> ();
		animator.MaxNumberOfAnimating = 5;
		int Running () => children.FindAll (c => c.IsAnimating).Count;

		Engine.Frame ();
		Assert.Equal (3, animator.MaxNumberOfAnimating);
		Assert.Equal (1, Running ());
		// The next starts once the least advanced running one has reached 0.25 (20 frames here).
		Engine.Frames (16, 0.025f);
		Assert.Equal (1, Running ());
		Engine.Frames (8, 0.025f);
		Assert.Equal (2, Running ());
		Engine.Frames (8, 0.025f);
		Assert.Equal (2, Running ());
		Engine.Frames (16, 0.025f);
		Assert.Equal (3, Running ());

		animator.enabled = false;
		Assert.All (children, c => Assert.Equal (1, c.Hides));
	}

	[Fact]
	public void J_SpriteMaskSync ()
	{
		var source = new GameObject ("Kathy").AddComponent<SpriteRenderer> ();
		source.sprite = MakeSprite ("Walk01");
		var sync = new GameObject ("Mask").AddComponent<AnimatedSpriteMask> ();
		sync.SpriteRenderer = source;
		Engine.Frame ();
		var mask = sync.GetComponent<SpriteMask> ();
		Assert.Same (source.sprite, mask.sprite);

		source.sprite = MakeSprite ("Walk02");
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
		append.Append ("a");
		Assert.Equal ("aa", text.text);
		append.Clear ();
		Assert.Equal ("", text.text);
	}

	[Fact]
	public void J_AimArrow ()
	{
		var go = new GameObject ("Arrow");
		var image = go.AddComponent<Image> ();
		var arrow = go.AddComponent<ArrowRotation> ();
		for (int i = 0; i < 36; i++)
		{
			arrow.rotationSprites.Add (MakeSprite ("Arrow" + i));
		}

		arrow.SetRotation (93f);
		Assert.Equal ("Arrow9", image.sprite.name);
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
		Engine.Frame ();
		Assert.Equal (Color.white, text.color);

		button.interactable = false;
		Engine.Frame ();
		Assert.Equal (new Color (0.5f, 0.5f, 0.5f, 1f), text.color);

		button.interactable = true;
		Engine.Frame ();
		Assert.Equal (Color.white, text.color);
	}
}
