// Jobs of ../shared/jobs/part2.md.
using System;
using System.Threading;
using Rewired;
using UnityEngine;
using Xunit;

public class Part2Tests : EngineTest
{
	[Fact]
	public void J_CliffLight ()
	{
		var light = new GameObject ("Light").AddComponent<CliffLight> ();
		light.midpoint = new GameObject ("Mid").transform;
		light.backEdge = new GameObject ("Back").transform;
		light.backEdge.position = new Vector3 (0f, 2f, 0f);
		light.frontEdge = new GameObject ("Front").transform;
		light.frontEdge.position = new Vector3 (0f, -4f, 0f);
		light.diffuseLightStrength = 2f;

		Assert.Contains (light, CliffLight.Lights);
		// Behind the midpoint, half-way to the back edge: the flat-tangent curve gives 0.15625 at -0.5.
		Assert.Equal (0.3125f, light.GetDiffuseLightStrength (1f), 3);
		// In front, half-way to the front edge: 0.84375 at 0.5.
		Assert.Equal (1.6875f, light.GetDiffuseLightStrength (-2f), 3);
		// Past the back edge the position clamps to -1.
		Assert.Equal (0f, light.GetDiffuseLightStrength (10f), 3);

		light.gameObject.SetActive (false);
		Assert.DoesNotContain (light, CliffLight.Lights);
	}

	[Fact]
	public void J_CountdownTimer ()
	{
		var timer = new GameObject ("Timer").AddComponent<CountdownTimer> ();
		timer.StartTime = "10:00:00";
		timer.StopTime = "09:00:00";
		var stopped = timer.gameObject.AddComponent<CountdownTimer> ();
		stopped.StartTime = "10:00:00";
		stopped.StopTime = "10:00:00";
		Engine.Frame ();

		Thread.Sleep (1100);
		TimerData data = timer.UpdateTime ();
		Assert.Equal (("09", "59", "58"), (data.Hours, data.Minutes, data.Seconds));
		data = stopped.UpdateTime ();
		Assert.Equal (("10", "00", "00"), (data.Hours, data.Minutes, data.Seconds));
	}

	[Fact]
	public void J_ControllerType ()
	{
		Assert.Equal ("Xbox", ControllerMappings.GetPlatform ());

		ReInput.Host.ConnectJoystick ("Wireless Controller", new Guid ("cd9718bf-a87a-44bc-8716-60a0def28a9f"));
		Assert.Equal (ControllerMappings.Controller.DualShock4, ControllerMappings.GetController ());

		var layout = new GameObject ("Layout");
		layout.SetActive (false);
		var controls = layout.AddComponent<ControlsLayout> ();
		controls.X360Layout = new GameObject ("X360");
		controls.XOneLayout = new GameObject ("XOne");
		controls.PS4Layout = new GameObject ("PS4");
		controls.PS5Layout = new GameObject ("PS5");
		controls.SwitchJoyLayout = new GameObject ("SwitchJoy");
		controls.SwitchProLayout = new GameObject ("SwitchPro");
		controls.PS4Layout.SetActive (false);
		layout.SetActive (true);
		Assert.True (controls.PS4Layout.activeSelf);
		Assert.False (controls.XOneLayout.activeSelf);

		ReInput.Host.SetButton ("Interact", true, ControllerType.Mouse);
		Assert.Equal (ControllerMappings.Controller.XboxOne, ControllerMappings.GetController ());
	}
}
