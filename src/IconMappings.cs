/*
 * Looks up the display string for a named input action. It picks the column that matches the
 * current input method and, for controllers, the platform reported by ControllerMappings. The
 * table is built once, in the static constructor.
 */
using System.Collections.Generic;
using AC;
using UnityEngine;

public static class IconMappings
{
    private static Dictionary<string, InputIcon> inputIconMappings;

    static IconMappings()
    {
        inputIconMappings = new Dictionary<string, InputIcon>()
        {
            // KBM       Touch Xbox    PlayStation Switch
            { "Walk", new InputIcon("Keyboard",  "Touch",  "┬",  "┯",  "┳") },
            { "Aim", new InputIcon("Keyboard",  "Touch",  "┴",  "┷",  "┻") },
            { "Interact", new InputIcon("Keyboard",  "Touch",  "┤",  "┥",  "┨") },
            { "InteractAlt", new InputIcon("Keyboard",  "Touch",  "└",  "┕",  "┚") },
            { "Inventory", new InputIcon("Keyboard",  "Touch",  "┐",  "┑",  "┒") },
            { "SelectItem", new InputIcon("Keyboard",  "Touch",  "┌",  "┍",  "┎") },
            { "ShowInteractables", new InputIcon("Keyboard",  "Touch",  "┬",  "┯",  "┳") },
        };
    }

    public static string GetInputIcon(string iconName)
    {
        // An unknown name logs a warning and returns the literal MISSING instead of throwing.
        if (!inputIconMappings.ContainsKey(iconName))
        {
            Debug.LogWarning($"Icon mapping for '{iconName}' does not exist! Check the mappings or requested icon name.");
            return "MISSING";
        }

        InputIcon mapping = inputIconMappings[iconName];

        switch (KickStarter.settingsManager.inputMethod)
        {
            // KeyboardOrController always yields a controller column; every method other than it
            // and TouchScreen gets the KBM column.
            case InputMethod.KeyboardOrController:
                return GetControllerMapping(mapping);

            case InputMethod.TouchScreen:
                return mapping.Touch;
            default:
                return mapping.KBM;
        }
    }

    private static string GetControllerMapping(InputIcon mapping)
    {
        switch (ControllerMappings.GetPlatform())
        {
            case "Playstation":
                return mapping.Playstation;

            case "Switch":
                return mapping.Switch;

            // Any platform string other than the two matched here, including an unknown one, falls
            // back to the Xbox column.
            default:
                return mapping.Xbox;
        }
    }

    /// <summary>
    /// One row of the table, with one string per input column; the fields follow the constructor's
    /// argument order.
    /// </summary>
    private class InputIcon
    {
        public string KBM;
        public string Touch;
        public string Xbox;
        public string Playstation;
        public string Switch;

        public InputIcon(string kbm, string touch, string xbox, string playstation, string _switch)
        {
            KBM = kbm;
            Touch = touch;
            Xbox = xbox;
            Playstation = playstation;
            Switch = _switch;
        }
    }
}
