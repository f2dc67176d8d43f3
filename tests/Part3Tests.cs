// Jobs of ../shared/jobs/part3.md.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class Part3Tests : EngineTest
{
	[Fact]
	public void J_SplashLoader ()
	{
		new GameObject ("SplashLoader").AddComponent<LoadSplashScreen> ();
		Assert.Equal ("Boot", SceneManager.GetActiveScene ().name);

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

		Assert.Equal ("F", dates.GetSymbolForDate ("12"));
		Assert.Equal ("N", dates.GetSymbolForDate ("3"));
		Assert.Equal ("", dates.GetSymbolForDate ("13"));
	}

	class OwnTextFont : ExternallySetFont
	{
		public override Font CurrentFont { get { return Text.font; } set { Text.font = value; } }
	}

	[Fact]
	public void J_TextBase ()
	{
		var button = new GameObject ("Button");
		button.AddComponent<Button> ();
		var label = new GameObject ("Label").AddComponent<Text> ();
		label.transform.SetParent (button.transform);
		var colour = button.AddComponent<ButtonTextDisable> ();
		var font = button.AddComponent<OwnTextFont> ();
		var own = button.AddComponent<Text> ();

		colour.CurrentColor = new Color (0.5f, 0f, 0f, 1f);
		Assert.Equal (new Color (0.5f, 0f, 0f, 1f), own.color);
		var f = new Font ("Bold");
		font.CurrentFont = f;
		Assert.Same (f, own.font);
		Assert.NotSame (f, label.font);

		UnityEngine.Object.DestroyImmediate (own);
		var other = button.AddComponent<Text> ();
		font.CurrentFont = f;
		Assert.Same (f, other.font);
	}

	[Fact]
	public void J_TextBase_ColorReachesAChildText ()
	{
		var button = new GameObject ("Button");
		button.AddComponent<Button> ();
		var label = new GameObject ("Label").AddComponent<Text> ();
		label.transform.SetParent (button.transform);
		var colour = button.AddComponent<ButtonTextDisable> ();

		colour.CurrentColor = new Color (0f, 0f, 1f, 1f);
		Assert.Equal (new Color (0f, 0f, 1f, 1f), label.color);
		Assert.Equal (label.color, colour.CurrentColor);
	}

	[Fact]
	public void J_Framerate ()
	{
		var go = new GameObject ("FPS");
		var text = go.AddComponent<Text> ();
		go.AddComponent<Framerate> ().SampleIntervalInSeconds = 1f;

		Engine.Frame (0.02f);
		Assert.Equal ("5 fps", text.text);
		Engine.Frames (40, 0.02f);
		Assert.Equal ("5 fps", text.text);
		Engine.Frames (60, 0.02f);
		Assert.Equal ("50 fps", text.text);
	}

	[Fact]
	public void J_GlowFading ()
	{
		var glows = new List<SpriteRenderer> { new GameObject ("A").AddComponent<SpriteRenderer> (), new GameObject ("B").AddComponent<SpriteRenderer> () };
		var fading = new GameObject ("Glows").AddComponent<GlowFading> ();
		fading.Glows = glows;
		fading.OpacityRange = new Range (0.2f, 0.8f);
		fading.OpacityRandomness = 0.1f;
		fading.FadeTimeRange = new Range (1f, 1f);

		var alphas = new List<float>[] { new List<float> (), new List<float> () };
		for (int i = 0; i < 130; i++)
		{
			Engine.Frame ();
			alphas[0].Add (glows[0].color.a);
			alphas[1].Add (glows[1].color.a);
		}
		foreach (var a in alphas)
		{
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
		go.SetActive (false);
		var gradient = go.AddComponent<GradientAnimation> ();
		gradient.AnimateTime = 5f;
		go.SetActive (true);
		var material = go.GetComponent<SpriteRenderer> ().material;

		Engine.Frame (1f);
		Engine.Frames (2, 1f);
		Assert.Equal (0.4f, material.GetFloat ("AnimateTime"), 4);

		gradient.Complete ();
		Assert.Equal (1f, material.GetFloat ("AnimateTime"));
		Engine.Frame (1f);
		Assert.Equal (1f, material.GetFloat ("AnimateTime"));
	}

	[Fact]
	public void J_AnimLoopStates ()
	{
		var animator = new GameObject ("Fan").AddComponent<Animator> ();
		var loop = ScriptableObject.CreateInstance<LoopClip> ();
		loop.MinTime = loop.MaxTime = 2f;
		animator.SetTrigger ("LoopFinished");

		loop.OnStateEnter (animator, default, 0);
		Assert.False (animator.GetBool ("LoopFinished"));
		Engine.Frame (1.9f);
		loop.OnStateUpdate (animator, default, 0);
		Assert.False (animator.GetBool ("LoopFinished"));
		Engine.Frame (0.2f);
		loop.OnStateUpdate (animator, default, 0);
		Assert.True (animator.GetBool ("LoopFinished"));
	}

	[Fact]
	public void J_AnimLoopStates_MachineReentryKeepsTheEndTime ()
	{
		var animator = new GameObject ("Fan").AddComponent<Animator> ();
		var loop = ScriptableObject.CreateInstance<LoopStateMachine> ();
		loop.MinTime = loop.MaxTime = 2f;

		loop.OnStateMachineEnter (animator, 0, default);
		Engine.Frame (1.5f);
		loop.OnStateMachineEnter (animator, 0, default);
		Engine.Frame (0.6f);
		loop.OnStateUpdate (animator, default, 0);
		Assert.True (animator.GetBool ("LoopFinished"));

		loop.OnStateMachineEnter (animator, 0, default);
		Assert.False (animator.GetBool ("LoopFinished"));
	}

	[Fact]
	public void J_LoopImage ()
	{
		var go = new GameObject ("Wall");
		var image = go.AddComponent<RawImage> ();
		image.texture = new Texture2D (64, 256);
		image.rectTransform.sizeDelta = new Vector2 (64f, 512f);
		go.AddComponent<LoopImage> ();
		Engine.Frames (2);

		Assert.Equal (2f, image.uvRect.height, 4);
		Assert.Equal (1f, image.uvRect.width);
	}

	[Fact]
	public void J_MulticolumnList ()
	{
		var go = new GameObject ("List");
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
		Assert.Equal (5, list.Columns[0].transform.childCount);
		GameObject added = list.Add (prefab);
		Assert.Same (list.Columns[1].transform, added.transform.parent);
		for (int i = 0; i < 4; i++)
		{
			list.Add (prefab);
		}
		Assert.Equal (10, list.NumberOfAdded);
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
		child.AddComponent<NestedSortOrder> ().ThisOrder = 2;
		parent.AddComponent<SpriteRenderer> ();
		var order = parent.AddComponent<NestedSortOrder> ();
		order.ThisOrder = 10;
		parent.SetActive (true);

		Engine.Frames (2);
		Assert.Equal (10, parent.GetComponent<SpriteRenderer> ().sortingOrder);
		Assert.Equal (12, childSprite.sortingOrder);

		order.ThisOrder = 20;
		Engine.Frames (2);
		Assert.Equal (22, childSprite.sortingOrder);
	}

	[Fact]
	public void J_SpeechAlign ()
	{
		var bubble = new GameObject ("Bubble", typeof (RectTransform));
		bubble.SetActive (false);
		bubble.transform.localPosition = new Vector3 (5f, 5f, 0f);
		var group = bubble.AddComponent<VerticalLayoutGroup> ();
		var text = new GameObject ("Line").AddComponent<Text> ();
		text.transform.SetParent (bubble.transform);
		text.alignment = TextAnchor.UpperLeft;
		bubble.AddComponent<NonBlockingSpeechAlignment> ();
		bubble.SetActive (true);

		var rect = bubble.GetComponent<RectTransform> ();
		Assert.Equal (new Vector2 (0f, 1f), rect.pivot);
		Assert.Equal (Vector3.zero, rect.localPosition);
		Assert.Equal (TextAnchor.UpperLeft, group.childAlignment);

		text.alignment = TextAnchor.MiddleRight;
		Engine.Frame ();
		Assert.Equal (new Vector2 (1f, 0.5f), rect.pivot);
		Assert.Equal (TextAnchor.MiddleRight, group.childAlignment);
	}
}
