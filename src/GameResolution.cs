/*
 * Holds a screen size and refresh rate. It is built either from a Unity Resolution or from a bare
 * width and height, and two sizes are compared while the refresh rate is ignored.
 */
using UnityEngine;

public class GameResolution
{
	#region Public properties

	public int Width;
	public int Height;
	public int RefreshRate;
	#endregion
	#region Constructors

	public GameResolution(Resolution resolution)
	{
		Width = resolution.width;
		Height = resolution.height;
		RefreshRate = resolution.refreshRate;
	}

	/// <summary>
	/// RefreshRate stays 0 here, so a resolution built this way only works with the SameSize
	/// comparisons.
	/// </summary>
	public GameResolution(int width, int height)
	{
		Width = width;
		Height = height;
	}
	#endregion
	#region Public methods

	public bool SameSize(Resolution resolution)
	{
		return Width == resolution.width && Height == resolution.height;
	}

	public bool SameSize(GameResolution resolution)
	{
		return Width == resolution.Width && Height == resolution.Height;
	}
	#endregion
}
