// Jobs of ../shared/jobs/part0.md.
using System;
using System.Collections.Generic;
using AC;
using PowerTools;
using Rewired;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds Adventure Creator actions in a fresh engine, runs them directly or through a
/// list, and checks which output index they choose, what they log, or what state they change.
/// </summary>
public class Part0Tests : EngineTest
{
	/// <summary>
	/// xUnit creates a new instance for each test, so this runs before every test; the achievement
	/// words are static and J_Achievements clears them itself.
	/// </summary>
	public Part0Tests ()
	{
		KickStarter.CreateGameEngine ();
	}

	/// <summary>
	/// Adds an integer global with the given id; J_GlobalVarBranch sets ids 0 and 1 this way before
	/// running the day and weather switches.
	/// </summary>
	static void SetGlobal (int id, int value)
	{
		KickStarter.variablesManager.vars.Add (new GVar (id) { type = VariableType.Integer, val = value });
	}

	[Fact]
	public void J_Templates ()
	{
		Assert.Equal (1, Branch (ScriptableObject.CreateInstance<ActionCheckTemplate> ()));
		Assert.Equal (0, Branch (ScriptableObject.CreateInstance<ActionCheckMultipleTemplate> (), 3));
	}

	[Fact]
	public void J_DebugLog ()
	{
		var log = CaptureLog ();
		var debug = ScriptableObject.CreateInstance<ActionDebug> ();
		debug.DebugString = "hi";
		var time = ScriptableObject.CreateInstance<ActionLogTime> ();
		time.TimeLogTitle = "T";
		var todo = ScriptableObject.CreateInstance<ActionTodo> ();
		todo.TodoNote = "x";
		// Three frames pass before reading Time.unscaledTime, and the expected time line uses that
		// same value, so the list must log it without another frame passing.
		Engine.Frames (3);
		float now = Time.unscaledTime;
		MakeList ("Intro", debug, time, todo).Interact ();

		// Lines appear in step order: the debug text is prefixed with the list name "Intro", and
		// the time line with its title "T".
		Assert.Equal (new[] { "Log: Intro: hi", "Log: T: " + now, "Log: TODO: x" }, log);
	}

	[Fact]
	public void J_DebugLog_StringFromParameter ()
	{
		var log = CaptureLog ();
		var debug = ScriptableObject.CreateInstance<ActionDebug> ();
		debug.DebugString = "hi";
		// DebugStringID 2 matches the id of the parameter added below, so its text replaces "hi"
		// once useParameters is on.
		debug.DebugStringID = 2;
		var list = MakeList ("Intro", debug);
		list.useParameters = true;
		list.parameters.Add (new ActionParameter (2) { parameterType = ParameterType.String, stringValue = "from parameter" });
		list.Interact ();

		Assert.Equal (new[] { "Log: Intro: from parameter" }, log);
	}

	[Fact]
	public void J_ActionFlow ()
	{
		var a0 = ScriptableObject.CreateInstance<Mark> ();
		var a1 = ScriptableObject.CreateInstance<Mark> ();
		var a2 = ScriptableObject.CreateInstance<Mark> ();
		var actions = new List<AC.Action> { a0, a1, a2 };

		// Continue from a1 leads to the next entry, a2; from the last entry, a2, there is none, so
		// the result is null.
		Assert.Same (a2, new ActionEnd { resultAction = ResultAction.Continue }.GetConnectedAction (a1, actions));
		Assert.Null (new ActionEnd { resultAction = ResultAction.Continue }.GetConnectedAction (a2, actions));
		// Built from a0 and the list, the end records a0's index 0 as skipAction, and that jump
		// applies from any action, here a2.
		var skip = new ActionEnd (a0, actions);
		Assert.Equal (0, skip.skipAction);
		Assert.Same (a0, skip.GetConnectedAction (a2, actions));
		// A default ActionEnd leads nowhere.
		Assert.Null (new ActionEnd ().GetConnectedAction (a0, actions));

		// The ending step records that it ran and leads nowhere.
		var ending = ScriptableObject.CreateInstance<ActionActionListEnding> ();
		var after = ScriptableObject.CreateInstance<Mark> ();
		var list = MakeList ("Ends", ending, after);
		list.Interact ();
		Engine.Frame ();
		Assert.True (ending.hasRun);
		// The later step never runs because the ending step stops the list, and the ending step
		// reports no outputs.
		Assert.Equal (0, after.Runs);
		Assert.Empty (ending.GetAllOutputs (list.actions));
	}

	[Fact]
	public void J_GlobalVarBranch ()
	{
		SetGlobal (0, 3);
		SetGlobal (1, 2);
		// With global 0 = 3 and global 1 = 2, both switches take output 2.
		Assert.Equal (2, Branch (ScriptableObject.CreateInstance<ActionDaySwitch> (), 6));
		Assert.Equal (2, Branch (ScriptableObject.CreateInstance<ActionWeatherSwitch> (), 3));
	}

	[Fact]
	public void J_CheckClosest ()
	{
		var origin = new GameObject ("Origin");
		var a = new GameObject ("A");
		a.transform.position = new Vector3 (1f, 0f, 0f);
		var b = new GameObject ("B");
		b.transform.position = new Vector3 (3f, 0f, 0f);
		b.AddComponent<ConstantID> ().constantID = 77;
		var check = ScriptableObject.CreateInstance<ActionCheckClosest> ();
		check.origin.Object = origin;
		check.objectA.Object = a;
		check.objectB.ConstantID = 77;
		// Origin stays at the zero position, so A is 1 away and B, found through ConstantID 77, is
		// 3 away; A is closer and output 0 is chosen.
		Assert.Equal (0, Branch (check));

		// Moving A to -4 makes its distance 4, more than B's 3, so output 1 is chosen.
		a.transform.position = new Vector3 (-4f, 0f, 0f);
		Assert.Equal (1, Branch (check));

		// A missing object loses; A is checked first.
		check.objectB = new ConstantGameObject ();
		Assert.Equal (0, Branch (check));
		check.objectA = new ConstantGameObject ();
		Assert.Equal (1, Branch (check));
	}

	[Fact]
	public void J_CallScript ()
	{
		var moon = new GameObject ("Moon").AddComponent<MoonSymbolDates> ();
		moon.FullMoon = "F";
		moon.NewMoon = "N";
		moon.Dates = new[] { new MoonSymbol { Date = "12", Symbol = MoonSymbol.MoonSymbolType.FullMoon } };
		var call = ScriptableObject.CreateInstance<ActionCallScript> ();
		call.ScriptObject = moon.gameObject;
		call.ScriptName = "MoonSymbolDates";
		call.ScriptTypeFullName = "MoonSymbolDates";
		call.MethodName = "GetSymbolForDate";
		// List parameter 1 ("12") feeds the method's string argument, and the returned string goes
		// into parameter 5; date "12" is listed as a full moon, so the result is "F".
		call.CallParameters.Add (new CallParameter { LinkedParameterID = 1, LocalParameter = new ActionParameter (0) { parameterType = ParameterType.String } });
		call.ReturnValueParameterID = 5;
		var list = MakeList ("Calendar", call);
		list.useParameters = true;
		list.parameters.Add (new ActionParameter (1) { parameterType = ParameterType.String, stringValue = "12" });
		list.parameters.Add (new ActionParameter (5) { parameterType = ParameterType.String });
		list.Interact ();
		Assert.Equal ("F", list.GetParameter (5).stringValue);

		var log = CaptureLog ();
		call.MethodName = "NoSuchMethod";
		list.Interact ();
		// A failing call logs exactly one error with this prefix, and Interact does not throw into
		// the test.
		Assert.Single (log, l => l.StartsWith ("Error: Calling MoonSymbolDates.NoSuchMethod threw"));

		// Skipping the list calls the method too, unless the step ignores skips.
		call.MethodName = "GetSymbolForDate";
		// Parameter 5 is cleared before each SkipFrom so the test can see whether the method ran
		// during the skip.
		list.GetParameter (5).stringValue = "";
		list.SkipFrom (0);
		Assert.Equal ("F", list.GetParameter (5).stringValue);
		list.GetParameter (5).stringValue = "";
		call.IgnoreWhenSkipping = true;
		list.SkipFrom (0);
		Assert.Equal ("", list.GetParameter (5).stringValue);
	}

	[Fact]
	public void J_EnvBranch ()
	{
		// With no joystick connected the check takes output 2 of 3; the first controller name
		// gives 0 and the second gives 1.
		Assert.Equal (2, Branch (ScriptableObject.CreateInstance<ActionCheckControllerType> (), 3));
		Engine.ConnectJoystick ("Wireless Controller", new Guid ("cd9718bf-a87a-44bc-8716-60a0def28a9f"));
		Assert.Equal (0, Branch (ScriptableObject.CreateInstance<ActionCheckControllerType> (), 3));
		Engine.ConnectJoystick ("Pro Controller", new Guid ("7bf3154b-9db8-4d52-950f-cd0eed8a5819"));
		Assert.Equal (1, Branch (ScriptableObject.CreateInstance<ActionCheckControllerType> (), 3));

		var input = ScriptableObject.CreateInstance<ActionInputMethodCheck> ();
		// The default input method gives output 0, KeyboardOrController gives 1, and TouchScreen
		// gives 2.
		Assert.Equal (0, Branch (input, 3));
		KickStarter.settingsManager.inputMethod = InputMethod.KeyboardOrController;
		Assert.Equal (1, Branch (input, 3));
		KickStarter.settingsManager.inputMethod = InputMethod.TouchScreen;
		Assert.Equal (2, Branch (input, 3));

		KickStarter.speechManager.languages = new List<string> { "English", "German" };
		var language = ScriptableObject.CreateInstance<ActionLanguageCheck> ();
		// Lower-case "german" still matches "German" once language 1 is selected, so the name
		// comparison ignores case.
		language.expectedLanguageName = "german";
		Assert.Equal (1, Branch (language));
		Options.SetLanguage (1);
		Assert.Equal (0, Branch (language));
	}

	[Fact]
	public void J_CheckCharAnim ()
	{
		var kathy = new GameObject ("Kathy").AddComponent<NPC> ();
		var body = new GameObject ("Body");
		body.transform.SetParent (kathy.transform);
		// The SpriteAnim sits on a child of the NPC, and the check still finds its playing clip
		// "Walk".
		body.AddComponent<SpriteAnim> ().Play (new AnimationClip { name = "Walk" });
		var check = ScriptableObject.CreateInstance<ActionCheckAnimation> ();
		check.animChar = kathy;
		check.animationName = "Walk";
		Assert.Equal (0, Branch (check));
		check.animationName = "Run";
		Assert.Equal (1, Branch (check));

		// The state name may come from a parameter.
		check.stateParameterID = 4;
		var parameters = new List<ActionParameter> { new ActionParameter (4) { parameterType = ParameterType.String, stringValue = "Walk" } };
		// Parameter 4 holds "Walk" while animationName is still "Run"; output 0 shows that the
		// parameter value wins.
		Assert.Equal (0, Branch (check, 2, parameters));
	}

	[Fact]
	public void J_Achievements ()
	{
		Engine.Frame ();
		var store = new GameObject ("Persistent");
		// Unity runs Awake and OnEnable only when the object becomes active, so linkedAchievements
		// is already an empty array when they run.
		store.SetActive (false);
		store.AddComponent<PersistentDataHandler> ().linkedAchievements = new PersistentDataHandler.LinkedAchievements[0];
		store.SetActive (true);
		try
		{
			// Only bit 3 of the first word is set, so achievement 3 reads as unlocked (output 0)
			// and 4 does not (output 1).
			PersistentDataHandler.AchievementData = 1u << 3;
			PersistentDataHandler.AchievementData2 = 0u;
			PersistentDataHandler.AchievementData3 = 0u;
			var check = ScriptableObject.CreateInstance<ActionIsAchievementUnlocked> ();
			check.achievement = 3;
			Assert.Equal (0, Branch (check));
			check.achievement = 4;
			Assert.Equal (1, Branch (check));
			// Achievements 32 to 63 live in the second word.
			check.achievement = 40;
			Assert.Equal (1, Branch (check));
			// 40 - 32 = 8, so bit 8 of the second word marks achievement 40.
			PersistentDataHandler.AchievementData2 = 1u << 8;
			Assert.Equal (0, Branch (check));

			var unlock = ScriptableObject.CreateInstance<ActionUnlockAchievement> ();
			unlock.Identifier = "2FinishDay2";
			var log = CaptureLog ();
			MakeList ("Unlock", unlock, ScriptableObject.CreateInstance<ActionAchievementDisplay> ()).Interact ();
			// Unlocking this identifier sets bit 1 next to the earlier bit 3, giving 8 | 2 = 10.
			// The display step logs a message instead of opening a screen.
			Assert.Equal ((1u << 3) | (1u << 1), PersistentDataHandler.AchievementData);
			Assert.Equal (1, Engine.AchievementProgress ("2FinishDay2"));
			Assert.Contains ("Log: This platform has no achievements screen to show.", log);

			// With bResetUnlock set, the same step clears bit 1 again, leaving only bit 3, and the
			// progress returns to 0.
			unlock.bResetUnlock = true;
			MakeList ("Lock", unlock).Interact ();
			Assert.Equal (1u << 3, PersistentDataHandler.AchievementData);
			Assert.Equal (0, Engine.AchievementProgress ("2FinishDay2"));
		}
		finally
		{
			// The words are static, so they are cleared even when an assertion fails; otherwise
			// later tests would see these bits.
			PersistentDataHandler.AchievementData = PersistentDataHandler.AchievementData2 = PersistentDataHandler.AchievementData3 = 0u;
		}
	}
}
