/*
 * Small helpers used across the game: pixel snapping on the 20 pixels-per-unit grid, text sizes,
 * enum texts, platform and build checks, and conversions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using AC;
using UnityEngine;
using UnityEngine.UI;

public static class Utility
{
	/// <summary>Sprites are drawn at 20 pixels per world unit.</summary>
	private const float PixelsPerUnit = 20f;

	/// <summary>The size of one screen pixel in world units.</summary>
	public const float PixelSize = 1f / PixelsPerUnit;

	/// <summary>True on a mobile build whose screen is at least as wide as 16:9, as phones are (tablets are narrower).</summary>
	public static bool IsDevicePhoneSize
	{
		get
		{
			return IsMobileBuild() && (float)Screen.width / Screen.height >= 16f / 9f - 0.01f;
		}
	}

	public static bool FastFloatApproximate(float a, float b, float tolerance)
	{
		return Math.Abs(a - b) <= tolerance;
	}

	/// <summary>Rounds x and y to the pixel grid; z is kept.</summary>
	public static Vector3 SnapToPixels(this Vector3 position)
	{
		return new Vector3(Mathf.Round(position.x * PixelsPerUnit) / PixelsPerUnit, Mathf.Round(position.y * PixelsPerUnit) / PixelsPerUnit, position.z);
	}

	public static Vector2 GetScreenSize()
	{
		return new Vector2(Screen.width, Screen.height);
	}

	public static float GetTextWidth(Text text)
	{
		return text.preferredWidth;
	}

	public static Vector2 GetTextSize(Text text)
	{
		return new Vector2(text.preferredWidth, text.preferredHeight);
	}

	/// <summary>Smooth step applied twice to t clamped to 0..1: a steeper ease in and out.</summary>
	public static float DoubleSmoothStep01(float t)
	{
		t = Mathf.Clamp01(t);
		t = t * t * (3f - 2f * t);
		return t * t * (3f - 2f * t);
	}

	/// <summary>
	/// Turns each pair of hex digits into the character of that byte ("4849" gives "HI"). A trailing
	/// single digit and pairs that are not hex are left out, so text still being typed converts.
	/// </summary>
	public static string ConvertHexStringToCharacters(string hex)
	{
		var characters = new System.Text.StringBuilder();
		for (int i = 0; i + 1 < hex.Length; i += 2)
		{
			if (byte.TryParse(hex.Substring(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte value))
			{
				characters.Append((char)value);
			}
		}
		return characters.ToString();
	}

	public static CharDirection DirectionStringToEnum(string direction)
	{
		switch (direction)
		{
			case "U": return CharDirection.Up;
			case "D": return CharDirection.Down;
			case "L": return CharDirection.Left;
			case "R": return CharDirection.Right;
			case "UL": return CharDirection.UpLeft;
			case "DL": return CharDirection.DownLeft;
			case "UR": return CharDirection.UpRight;
			case "DR": return CharDirection.DownRight;
		}
		return (CharDirection)Enum.Parse(typeof(CharDirection), direction, true);
	}

	public static IEnumerable<string> GetEnumNames<T>() where T : Enum
	{
		return Enum.GetNames(typeof(T));
	}

	/// <summary>The value's [Description] text, or its name when it has none.</summary>
	public static string GetEnumDesc(this Enum value)
	{
		DescriptionAttribute description = GetEnumAttribute<DescriptionAttribute>(value);
		return description != null ? description.Description : value.ToString();
	}

	/// <summary>The text shown for a value: its [StringVariable] variable's value, else its description.</summary>
	public static string GetEnumText(Enum value)
	{
		return GetEnumVariable(value) ?? GetEnumDesc(value);
	}

	/// <summary>The value of the global variable named by the value's [StringVariable], or null without one.</summary>
	public static string GetEnumVariable<T>(T value) where T : Enum
	{
		StringVariableAttribute variable = GetEnumAttribute<StringVariableAttribute>(value);
		return variable != null ? variable.GetVariableValue() : null;
	}

	private static TAttribute GetEnumAttribute<TAttribute>(Enum value) where TAttribute : Attribute
	{
		FieldInfo field = value.GetType().GetField(value.ToString());
		return field != null ? field.GetCustomAttribute<TAttribute>() : null;
	}

	/// <summary>A demo build is marked by the global variable "IsDemo".</summary>
	public static bool IsDemo()
	{
		GVar isDemo = GlobalVariables.GetVariable("IsDemo");
		return isDemo != null && isDemo.BooleanValue;
	}

	public static bool IsMobileBuild()
	{
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	/// <summary>Marks the tutorial of that name as triggered in its global boolean variable, if the game has one.</summary>
	public static void TutorialTrigger(string tutorialName)
	{
		GVar tutorial = GlobalVariables.GetVariable(tutorialName);
		if (tutorial != null)
		{
			tutorial.BooleanValue = true;
		}
	}

	/// <summary>Night when the weather (global variable 1) is Night, else day.</summary>
	public static TimeOfDay GetIngameTimeOfDay()
	{
		GVar weather = GlobalVariables.GetVariable(1);
		return weather != null && (Weather)weather.IntegerValue == Weather.Night ? TimeOfDay.NightTime : TimeOfDay.DayTime;
	}

	/// <summary>Short date and time in the format of the current language's culture (invariant if it has none).</summary>
	public static string GetTimeInLanguageFormat(DateTime time)
	{
		string language = Options.GetLanguageName();
		CultureInfo culture = CultureInfo.GetCultures(CultureTypes.NeutralCultures).FirstOrDefault(x => x.EnglishName == language) ?? CultureInfo.InvariantCulture;
		return time.ToString("g", culture);
	}
}
