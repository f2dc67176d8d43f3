// Jobs of ../shared/jobs/part3.md.
using UnityEngine;
using UnityEngine.SceneManagement;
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
}
