// Jobs of ../shared/jobs/part1.md.
using AC;
using UnityEngine;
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
}
