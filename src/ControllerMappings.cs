/*
 * Identifies the model and platform family of the gamepad last used by Rewired player 0 by looking
 * up the joystick's hardware-type GUID in a fixed table. GetController returns the model, and
 * GetPlatform returns the family's enum name. Both fall back to XboxOne on Xbox outside play mode,
 * when the last controller isn't a joystick, or when the GUID isn't listed.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using Player = Rewired.Player;

public static class ControllerMappings
{
    /// <summary>
    /// Models that can be reported. Several GUIDs may share one model.
    /// </summary>
    public enum Controller
    {
        Xbox360,
        XboxOne,
        DualShock2,
        DualShock3,
        DualShock4,
        DualSense,
        SwitchJoy,
        SwitchPro,
    }

    /// <summary>
    /// Platform family. GetPlatform exposes only its name, such as "Playstation".
    /// </summary>
    enum Platform
    {
        Xbox,
        Playstation,
        Switch,
    }

    /// <summary>
    /// Pairs a model with its family as one table entry.
    /// </summary>
    struct ControllerMapping
    {
        public Controller Controller;
        public Platform Platform;
    }

    // https://controllermaps.io/ contains useful information about this. Rewired uses Xinput and for unity Panel1 is LT, Panel2 is RT

    // LT + RT / Panel1 + Panel2 are mapped to the same button sometimes by unity, if not fixed in RewiredInputmanager.xml then this is where we have to fix it

    private static Dictionary<Guid, ControllerMapping> Mappings = new Dictionary<Guid, ControllerMapping>()
    {
        { new Guid("d74a350e-fe8b-4e9e-bbcd-efff16d34115"), Map(Controller.Xbox360, Platform.Xbox) },
        { new Guid("19002688-7406-4f4a-8340-8d25335406c8"), Map(Controller.XboxOne, Platform.Xbox) },

        { new Guid("c3ad3cad-c7cf-4ca8-8c2e-e3df8d9960bb"), Map(Controller.DualShock2, Platform.Playstation) },
        { new Guid("71dfe6c8-9e81-428f-a58e-c7e664b7fbed"), Map(Controller.DualShock3, Platform.Playstation) },
        { new Guid("cd9718bf-a87a-44bc-8716-60a0def28a9f"), Map(Controller.DualShock4, Platform.Playstation) },
        { new Guid("5286706d-19b4-4a45-b635-207ce78d8394"), Map(Controller.DualSense, Platform.Playstation) },

        // Switch has several possible mappings, with different GUIDs for each of the combos you can have.
        //	i.e. joycons, pro controller, and both joycons (left in right in horizontal sideways)
        { new Guid("3eb01142-da0e-4a86-8ae8-a15c2b1f2a04"), Map(Controller.SwitchJoy, Platform.Switch) },
        { new Guid("605dc720-1b38-473d-a459-67d5857aa6ea"), Map(Controller.SwitchJoy, Platform.Switch) },
        { new Guid("521b808c-0248-4526-bc10-f1d16ee76bf1"), Map(Controller.SwitchJoy, Platform.Switch) },
        { new Guid("1fbdd13b-0795-4173-8a95-a2a75de9d204"), Map(Controller.SwitchJoy, Platform.Switch) },
        { new Guid("7bf3154b-9db8-4d52-950f-cd0eed8a5819"), Map(Controller.SwitchPro, Platform.Switch) },
    };

    static ControllerMapping Map(Controller controller, Platform platform)
    {
		return new ControllerMapping
		{
			Controller = controller,
			Platform = platform
		};
    }

    public static string GetPlatform()
    {
        return GetMapping().Platform.ToString();
    }

    public static Controller GetController()
    {
		return GetMapping().Controller;
    }

    private static ControllerMapping GetMapping()
    {
        // Local function, so the fallback is defined once for both exit paths.
        ControllerMapping DefaultMapping()
        {
			return Map(Controller.XboxOne, Platform.Xbox);
        }

        // Outside play mode Rewired isn't queried, so editor code still gets the fallback.
        if (!Application.isPlaying)
        {
            return DefaultMapping();
        }

        var player = ReInput.players.GetPlayer(0);

        // A mouse or keyboard as the last active controller fails this pattern and drops to the
        // fallback.
        if (player.controllers.GetLastActiveController() is Joystick joystick)
        {
            // Example: a DualSense's GUID returns DualSense with Playstation, so GetPlatform gives
            // "Playstation".
            if (Mappings.ContainsKey(joystick.hardwareTypeGuid))
                return Mappings[joystick.hardwareTypeGuid];
        }

        // Even if there's no controller (which there usually is because there's the mouse controller) just fallback to a mapping
        //	will never really happen outside testing...
        return DefaultMapping();
    }
}
