/*
 * Maps controller buttons to sprites for each controller type. ControllerButtonImages asks
 * ControllerMappings for the current platform string and picks the ButtonImages entry whose
 * ControllerType matches. That entry then returns the sprite for the requested button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ButtonImages
{
    public string ControllerType;
    public Sprite AButton;
    public Sprite BButton;
    public Sprite XButton;
    public Sprite YButton;
    public Sprite LeftBumper;
    public Sprite RightBumper;
    public Sprite StickLeft;
    public Sprite StickRight;
    public Sprite LeftTrigger;
    public Sprite RightTrigger;

    /// <summary>
    /// Unknown enum values log a warning and return null.
    /// </summary>
    public Sprite GetButtonImage(ControllerButton button)
    {
        switch (button)
        {
            case ControllerButton.A: return AButton;
            case ControllerButton.B: return BButton;
            case ControllerButton.X: return XButton;
            case ControllerButton.Y: return YButton;
            case ControllerButton.BumperLeft: return LeftBumper;
            case ControllerButton.BumperRight: return RightBumper;
            case ControllerButton.StickLeft: return StickLeft;
            case ControllerButton.StickRight: return StickRight;
            case ControllerButton.LeftTrigger: return LeftTrigger;
            case ControllerButton.RightTrigger: return RightTrigger;
            default:
                Debug.LogWarning("Undefined button " + button.ToString());
                return null;
        }
    }
}

[CreateAssetMenu(fileName = "ControllerButtonImages", menuName = "Telvora/Controller Button Images")]
public class ControllerButtonImages : ScriptableObject
{
    public List<ButtonImages> ControllerImages;
    public List<string> ControllerNames;

    public Sprite GetButtonImage(ControllerButton button)
    {
        string controllerType = ControllerMappings.GetPlatform();

        return GetControllerImages(controllerType)
            .GetButtonImage(button);
    }

    /// <summary>
    /// Returns the first entry whose ControllerType equals the platform exactly. Failing that, it
    /// returns the last "Xbox" entry seen, or null if there is neither. For example, with entries
    /// [Xbox, PS4] and a platform string that matches neither, the Xbox entry is returned.
    /// </summary>
    private ButtonImages GetControllerImages(string controllerType)
    {
        ButtonImages fallback = null;

        foreach (var buttonImages in ControllerImages)
        {
            if (buttonImages.ControllerType == controllerType)
            {
                return buttonImages;
            }
            else if (buttonImages.ControllerType == "Xbox")
            {
                fallback = buttonImages;
            }
        }
        return fallback;
    }
}
