/*
 * Writes a version label into the sibling Text component and shows it only in menu scenes. The
 * label joins a fixed prefix, the part of Application.version after its first '#', and a demo
 * note.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowVersion : MonoBehaviour
{
	Text versionText;

	void Start()
	{
		string version = Application.version;
		if (version.Contains("#") == false) { version = "#0000"; } //If no build number add zeros.
		versionText = GetComponent<Text>();
		// Split('#')[1] takes the text between the first and second '#'.
		versionText.text = "v. " + "1.0.3" + "." + version.Split('#')[1] + " " + GetDemoText();
		// Hidden at start. OnGUI decides visibility from then on.
		versionText.enabled = false;
	}

	void OnGUI()
	{
		// OnGUI can run several times per frame, so visibility follows the current scene
		// continuously.
		versionText.enabled = AC.KickStarter.sceneSettings.IsMenuScene();
	}

	static string GetDemoText()
	{
        AC.GVar isDemoVariable = AC.GlobalVariables.GetVariable("IsDemo");
        AC.GVar isAlternateDemoVariable = AC.GlobalVariables.GetVariable("AltDemo");
		// IsDemo takes precedence over AltDemo. A missing variable counts as false, and neither
		// set gives an empty suffix.
		if (isDemoVariable != null && isDemoVariable.BooleanValue)
        {
            return "Demo — PRE-RELEASE, NOT REPRESENTATIVE OF FINAL GAME";
        }
        else if (isAlternateDemoVariable != null && isAlternateDemoVariable.BooleanValue)
        {
            return "Demo (Day 1)";
        }

        return "";
    }
}
