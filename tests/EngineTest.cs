// Base of every test: a fresh engine, booted as the game starts, and the scene-building helpers the tests share.
using System;
using System.Collections.Generic;
using AC;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

public abstract class EngineTest : IDisposable
{
	protected EngineTest ()
	{
		Engine.Reset ();
		Engine.Boot ();
	}

	public void Dispose ()
	{
		Engine.Reset ();
	}

	// A step that counts its runs.
	protected class Count : AC.Action
	{
		public int Runs;
		public override float Run () { Runs++; return 0f; }
	}

	// A step that holds its list for the given seconds.
	protected class HoldFor : AC.Action
	{
		public float Seconds = 2f;
		public override float Run ()
		{
			isRunning = !isRunning;
			return isRunning ? Seconds : 0f;
		}
	}

	// A CallAL that runs a scene list of one counting step, with an integer parameter 0.
	protected static CallAL MakeCall (string name, out Count step)
	{
		var list = new GameObject (name + "List").AddComponent<Cutscene> ();
		step = ScriptableObject.CreateInstance<Count> ();
		list.actions.Add (step);
		list.useParameters = true;
		list.parameters.Add (new ActionParameter (0) { parameterType = ParameterType.Integer });
		var call = new GameObject (name).AddComponent<CallAL> ();
		call.SceneALToRun = list;
		return call;
	}

	// A menu on its own canvas, with a UI object named after each element (an Image for a panel, a Button with an Image and a Text under it otherwise, and a Text of its own for a label).
	protected static Menu MakeMenu (string title, params MenuElement[] elements)
	{
		var canvas = new GameObject (title + "Canvas", typeof (RectTransform)).AddComponent<Canvas> ();
		foreach (MenuElement element in elements)
		{
			var ui = new GameObject (element.title, typeof (RectTransform));
			ui.transform.SetParent (canvas.transform);
			if (element is MenuPanel)
			{
				ui.AddComponent<Image> ();
				continue;
			}
			ui.AddComponent<Button> ().image = ui.AddComponent<Image> ();
			var label = new GameObject ("Text", typeof (RectTransform));
			label.transform.SetParent (ui.transform);
			label.AddComponent<Text> ();
			if (element is MenuLabel)
			{
				ui.AddComponent<Text> ();
			}
		}
		return NewMenu (title, canvas, elements);
	}

	// A menu of the given elements on the given canvas, registered with the menu manager.
	protected static Menu NewMenu (string title, Canvas canvas, params MenuElement[] elements)
	{
		var menu = ScriptableObject.CreateInstance<Menu> ();
		menu.title = title;
		menu.canvas = canvas;
		menu.elements.AddRange (elements);
		KickStarter.menuManager.menus.Add (menu);
		return menu;
	}

	protected static T MakeElement<T> (string title) where T : MenuElement
	{
		var element = ScriptableObject.CreateInstance<T> ();
		element.title = title;
		element.isClickable = true;
		return element;
	}

	protected static T AddInactive<T> (string name) where T : Component
	{
		var go = new GameObject (name);
		go.SetActive (false);
		return go.AddComponent<T> ();
	}

	protected static List<string> CaptureLog ()
	{
		var log = new List<string> ();
		Application.logMessageReceived += (text, stack, type) => log.Add (type + ": " + text);
		return log;
	}

	protected static List<string> CaptureLogs ()
	{
		var logs = new List<string> ();
		Application.logMessageReceived += (text, trace, type) => logs.Add (text);
		return logs;
	}

	// An asset list of one step that logs the text.
	protected static ActionListAsset LoggingList (string text)
	{
		var log = ScriptableObject.CreateInstance<ActionDebug> ();
		log.DebugString = text;
		var asset = ScriptableObject.CreateInstance<ActionListAsset> ();
		asset.actions.Add (log);
		return asset;
	}
}
