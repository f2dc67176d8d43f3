/*
 * Compares saved-file version strings by major and minor number. It also builds the optional
 * save-time suffix for a save's label, following the settings manager's display mode.
 */
using System;

namespace AC
{

	/**
	 * A container class for saved game versions, used to ensure compatibility when loading previously-saved files
	 */
	public class SaveVersion
	{

		private readonly int major;
		private readonly int minor;

		/** A container class for save game version numbers */
		public SaveVersion (string version)
		{
			// The string needs at least two dot-separated integers: "1.4" gives major 1 and minor
			// 4. Fewer parts or non-numeric text make the constructor throw, and any parts after
			// the second are ignored.
			string[] versionNumbers = version.Split ('.');
			major = int.Parse (versionNumbers[0]);
			minor = int.Parse (versionNumbers[1]);
		}


		/** Human-readable version number*/
		public override string ToString ()
		{
			return string.Format ("{0}.{1}", major, minor);
		}


		/**
		 * <summary>Checks if this version number is more recently implemented than this other version</summary>
		 * <param name = "other">The SaveVersion instance to check against</param>
		 * <returns>True if this version number is more recently implemented than the other instance</returns>
		 */
		public bool IsNewerThan (SaveVersion other)
		{
			// Only a strictly newer version returns true. For example, 2.0 against 1.9 passes both
			// checks and returns true, while 1.5 against 1.5 returns false at the second check.
			if (major < other.major)
			{
				return false;
			}
			if (major == other.major && minor <= other.minor)
			{
				return false;
			}
			return true;
		}
	}


	/** A container class for common methods between save file handlers. */
	public class SaveFileHandler_Common
	{

		/**
		 * <summary>Gets the save time of a user-defined format.</summary>
		 * <param name="dateTime">The save time and date</param>
		 * <returns>The save time, converted into a user-defined format</returns>
		 */
		public static string GetTimeString (DateTime dateTime)
		{
			// None gives an empty string; every other mode wraps its text as " (text)" with a
			// leading space, ready to append after a label.
			if (KickStarter.settingsManager.saveTimeDisplay != SaveTimeDisplay.None)
			{
				if (KickStarter.settingsManager.saveTimeDisplay == SaveTimeDisplay.CustomFormat)
				{
					// The custom pattern goes straight to DateTime.ToString, so an invalid pattern
					// throws a FormatException.
					string timeString = dateTime.ToString (KickStarter.settingsManager.customSaveFormat);
					return (" (" + timeString + ")");
				}
				else
				{
					// Short date and time follow the current culture; any non-custom mode gets the
					// short date, and TimeAndDate adds the short time after a space.
					string dateString = dateTime.ToShortDateString ();
					if (KickStarter.settingsManager.saveTimeDisplay == SaveTimeDisplay.TimeAndDate)
					{
						dateString += " " + dateTime.ToShortTimeString ();
					}
					return (" (" + dateString + ")");
				}
			}
			return "";
		}

	}

}
