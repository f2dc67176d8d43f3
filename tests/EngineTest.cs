// Base of every test: a fresh engine, booted as the game starts, and the scene-building helpers the tests share.
using System;
using System.Collections.Generic;
using AC;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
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

	// A step that counts its runs and holds its list for the given seconds (below 0: a frame at a time, until stopped).
	protected class HoldFor : Count
	{
		public float Seconds = 2f;
		public override float Run ()
		{
			Runs++;
			isRunning = Seconds < 0f || !isRunning;
			return isRunning ? Seconds : 0f;
		}
	}

	// A step that counts its runs and stops its list.
	protected class Mark : Count
	{
		public Mark () { endAction = ResultAction.Stop; }
	}

	protected static Cutscene MakeList (string name, params AC.Action[] actions)
	{
		var list = new GameObject (name).AddComponent<Cutscene> ();
		list.actions.AddRange (actions);
		return list;
	}

	// Runs the step in a list whose socket i leads to a mark of its own, until the list ends; gives the socket taken (-1: none).
	protected static int Branch (AC.Action step, int sockets = 2, List<ActionParameter> parameters = null)
	{
		var list = MakeBranchList (step, sockets, out List<Mark> marks);
		if (parameters != null)
		{
			list.useParameters = true;
			list.parameters = parameters;
		}
		list.Interact ();
		Assert.True (Engine.RunUntil (() => !list.AreActionsRunning (), 600));
		return marks.FindIndex (m => m.Runs > 0);
	}

	// A list of the step followed by a mark for each socket, the step's socket i leading to mark i.
	protected static Cutscene MakeBranchList (AC.Action step, int sockets, out List<Mark> marks)
	{
		var list = MakeList ("Branch", step);
		marks = new List<Mark> ();
		for (int i = 0; i < sockets; i++)
		{
			marks.Add (ScriptableObject.CreateInstance<Mark> ());
			list.actions.Add (marks[i]);
		}
		step.endings.Clear ();
		foreach (Mark mark in marks)
		{
			step.endings.Add (new ActionEnd (mark, list.actions));
		}
		return list;
	}

	// A CallAL that runs a scene list of one counting step, with an integer parameter 0.
	protected static CallAL MakeCall (string name, out Count step)
	{
		step = ScriptableObject.CreateInstance<Count> ();
		var list = MakeList (name + "List", step);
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

	// A blank sprite of the given size in pixels, its pivot centred across and at the given share of its height.
	protected static Sprite MakeSprite (string name, int width = 4, int height = 4, float pivotY = 0.5f)
	{
		var sprite = Sprite.Create (new Texture2D (width, height) { name = name }, new Rect (0f, 0f, width, height), new Vector2 (0.5f, pivotY));
		sprite.name = name;
		return sprite;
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
