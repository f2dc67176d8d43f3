// Jobs of ../shared/jobs/part4.md.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each outline copy is expected to take the outline colour at a shifted position, and the image's
/// own quad is expected last. The test then checks the vertex list that the canvas renderer ends up
/// with.
/// </summary>
public class Part4Tests : EngineTest
{
	[Fact]
	public void J_UIVisualHelpers ()
	{
		// The object stays inactive while the Image and OutlineThick are added and set up, so that
		// both components are in place when it is enabled and the mesh is first built.
		var go = new GameObject ("Label");
		go.SetActive (false);
		var image = go.AddComponent<Image> ();
		image.color = new Color (1f, 1f, 1f, 0.5f);
		go.AddComponent<OutlineThick> ().effectColor = new Color (0f, 0f, 0f, 1f);
		go.SetActive (true);
		Engine.Frame ();

		// The rect keeps Unity's default 100×100 size with a centred pivot, so the image's own
		// corner is (-50,-50). The first vertices are outline copies shifted by whole pixels
		// (verts[0] by +1,+1 and verts[30] by -1,0). The last six, from index 48, are the image's
		// own quad.
		List<UIVertex> verts = image.canvasRenderer.vertices;
		Assert.Equal (54, verts.Count);
		Assert.Equal (new Vector3 (-49f, -49f, 0f), verts[0].position);
		Assert.Equal (new Vector3 (-51f, -50f, 0f), verts[30].position);
		Assert.Equal (new Vector3 (-50f, -50f, 0f), verts[48].position);
		// The vertex colours are byte colours, so the black outline reads 0 and the white image
		// reads 255. The outline's alpha of 1 is expected to come out equal to the image's halved
		// alpha.
		Assert.Equal (0, verts[0].color.r);
		Assert.Equal (verts[48].color.a, verts[0].color.a);
		Assert.Equal (255, verts[48].color.r);
	}

	[Fact]
	public void J_UIVisualHelpers_SpriteStates ()
	{
		// Each call makes a separate 8×8 sprite, so Assert.Same can tell every state's sprite
		// apart by reference.
		Sprite Make (string name)
		{
			var sprite = Sprite.Create (new Texture2D (8, 8), new Rect (0f, 0f, 8f, 8f), Vector2.zero);
			sprite.name = name;
			return sprite;
		}
		var from = new GameObject ("From").AddComponent<Button> ();
		from.image = from.gameObject.AddComponent<Image> ();
		from.image.sprite = Make ("Normal");
		from.spriteState = new SpriteState { highlightedSprite = Make ("Hi"), pressedSprite = Make ("Down"), selectedSprite = Make ("Sel"), disabledSprite = Make ("Off") };
		var to = new GameObject ("To").AddComponent<Button> ();
		to.image = to.gameObject.AddComponent<Image> ();

		// The sprites are read from one button and copied onto another. Each assertion checks that
		// the target holds the very same sprite object, including the base image sprite as well as
		// the four state sprites.
		OverrideSpriteStates.ReadStates (from).CopyStates (to);
		Assert.Same (from.image.sprite, to.image.sprite);
		Assert.Same (from.spriteState.highlightedSprite, to.spriteState.highlightedSprite);
		Assert.Same (from.spriteState.pressedSprite, to.spriteState.pressedSprite);
		Assert.Same (from.spriteState.selectedSprite, to.spriteState.selectedSprite);
		Assert.Same (from.spriteState.disabledSprite, to.spriteState.disabledSprite);
	}

	[Fact]
	public void J_AnimatorStateHelpers ()
	{
		var animator = new GameObject ("Cat").AddComponent<Animator> ();
		var controller = Engine.AnimatorController ("Cat", Engine.Clip ("Pick", 1f, true), Engine.Clip ("Door", 1f));
		var random = ScriptableObject.CreateInstance<RandomClip> ();
		// Max is 2 and Min keeps its default, and the loop below expects exactly the three values
		// 0, 1 and 2.
		random.Max = 2;
		Engine.AddStateBehaviour (controller, "Pick", random);
		var reset = ScriptableObject.CreateInstance<ResetTrigger> ();
		reset.TriggerName = "Open";
		Engine.AddStateBehaviour (controller, "Door", reset);
		animator.runtimeAnimatorController = controller;

		// Each frame in the state picks another output from Min to Max, never the same twice running.
		int last = -1;
		var seen = new HashSet<int> ();
		// Over 30 frames every value must differ from the one before it, and all three values must
		// turn up at least once.
		for (int i = 0; i < 30; i++)
		{
			Engine.Frame ();
			int next = animator.GetInteger ("Random");
			Assert.NotEqual (last, next);
			Assert.InRange (next, 0, 2);
			seen.Add (next);
			last = next;
		}
		Assert.Equal (3, seen.Count);

		// The trigger is set and then the Door state is entered, so the ResetTrigger on that state
		// is expected to have cleared "Open" by the time it is read.
		animator.SetTrigger ("Open");
		animator.Play ("Door");
		Assert.False (animator.GetBool ("Open"));
	}

	[Fact]
	public void J_AnimatorStateHelpers_OneOutputOnlyLogsAnError ()
	{
		var errors = new List<string> ();
		// Only Error-level log messages are collected, so the single expected error can be counted
		// on its own.
		Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Error) errors.Add (text); };
		var animator = new GameObject ("Cat").AddComponent<Animator> ();
		// Random is preset to 7 so the test can see that a behaviour with one possible output
		// leaves the parameter untouched.
		animator.SetInteger ("Random", 7);
		var controller = Engine.AnimatorController ("Cat", Engine.Clip ("Idle", 1f, true), Engine.Clip ("Pick", 1f, true));
		var random = ScriptableObject.CreateInstance<RandomClip> ();
		// With Min equal to Max there is only one possible output, so the value can never differ
		// from the last one.
		random.Min = random.Max = 1;
		Engine.AddStateBehaviour (controller, "Pick", random);
		animator.runtimeAnimatorController = controller;
		Engine.Frame ();

		animator.Play ("Pick");
		Assert.Equal (7, animator.GetInteger ("Random"));
		Assert.Single (errors);
	}
}
