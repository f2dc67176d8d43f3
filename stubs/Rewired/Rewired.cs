// Stand-in for Rewired (ReInput, Player, Controller, Joystick, ControllerType): button and axis state that the host sets (package stand-in; see README).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick }

    public partial class Controller
    {
        public ControllerType type { get; }
        public string name { get; }
        public int id { get; }
        public bool isConnected { get; internal set; } = true;

        internal Controller(ControllerType type, string name, int id)
        {
            this.type = type;
            this.name = name;
            this.id = id;
        }

        public sealed partial class Axis
        {
            public float value { get; internal set; }
            internal float activeSince;
        }
    }

    public partial class Joystick : Controller
    {
        public Guid hardwareTypeGuid { get; }
        public IList<Axis> Axes { get; }

        internal Joystick(string name, int id, Guid hardwareTypeGuid, int axisCount) : base(ControllerType.Joystick, name, id)
        {
            this.hardwareTypeGuid = hardwareTypeGuid;
            Axes = Enumerable.Range(0, axisCount).Select(i => new Axis()).ToList();
        }

        // Seconds the axis has been away from zero (0 while it rests).
        public float GetAxisTimeActive(int index)
        {
            Axis a = Axes[index];
            return a.value != 0f ? Time.unscaledTime - a.activeSince : 0f;
        }
    }

    public partial class Player
    {
        internal sealed class ActionState
        {
            public bool pressed;
            public float axis;
            public int changedFrame = -10;
            public ControllerType source;
        }

        internal readonly Dictionary<string, ActionState> actions = new Dictionary<string, ActionState>();
        internal readonly HashSet<ControllerType> disabledMaps = new HashSet<ControllerType>();

        public int id { get; }
        public string name { get; }
        public ControllerHelper controllers { get; }

        internal Player(int id)
        {
            this.id = id;
            // The name is always "Player" followed by the id, whereas real Rewired takes each
            // player's name from the players set up in its Rewired Input Manager.
            name = "Player" + id;
            controllers = new ControllerHelper(this);
        }

        ActionState Live(string actionName)
        {
            return actionName != null && actions.TryGetValue(actionName, out ActionState a) && !disabledMaps.Contains(a.source) ? a : null;
        }

        public bool GetButton(string actionName) { return Live(actionName)?.pressed == true; }
        /// <summary>
        /// GetButtonDown and GetButtonUp (the next line) are true only in the frame after the
        /// host's SetButton changed the state (changedFrame + 1), so a press set in frame 10 reads
        /// as down in frame 11. Real Rewired reports it in the frame the device change is read.
        /// </summary>
        public bool GetButtonDown(string actionName) { ActionState a = Live(actionName); return a != null && a.pressed && a.changedFrame + 1 == Time.frameCount; }
        public bool GetButtonUp(string actionName) { ActionState a = Live(actionName); return a != null && !a.pressed && a.changedFrame + 1 == Time.frameCount; }
        public float GetAxis(string actionName) { return Live(actionName)?.axis ?? 0f; }
        public bool GetAnyButton() { return actions.Values.Any(a => a.pressed && !disabledMaps.Contains(a.source)); }

        public sealed partial class ControllerHelper
        {
            readonly Player player;
            public MapHelper maps { get; }

            internal ControllerHelper(Player player)
            {
                this.player = player;
                maps = new MapHelper(player);
            }

            public Controller GetLastActiveController() { return ReInput.lastActive; }

            public sealed partial class MapHelper
            {
                readonly Player player;
                internal MapHelper(Player player) { this.player = player; }

                /// <summary>
                /// Disabling a type here hides every action whose most recent SetButton or SetAxis
                /// came from a controller of that type. Real Rewired instead enables or disables
                /// the player's actual controller maps of that type.
                /// </summary>
                public void SetAllMapsEnabled(bool state, ControllerType controllerType)
                {
                    if (state)
                    {
                        player.disabledMaps.Remove(controllerType);
                    }
                    else
                    {
                        player.disabledMaps.Add(controllerType);
                    }
                }
            }
        }
    }

    public static partial class ReInput
    {
        static readonly Dictionary<int, Player> playerList = new Dictionary<int, Player>();
        static readonly List<Joystick> joysticks = new List<Joystick>();
        static readonly Controller keyboard = new Controller(ControllerType.Keyboard, "Keyboard", 0);
        static readonly Controller mouse = new Controller(ControllerType.Mouse, "Mouse", 0);
        internal static Controller lastActive;

        public static bool isReady { get; private set; }
        public static event System.Action InitializedEvent;
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();
        public static TouchHelper touch { get; } = new TouchHelper();

        static ReInput()
        {
            // ReInput becomes ready on the first engine tick without any Rewired Input Manager in
            // the scene. Real ReInput is only ready once a Rewired Input Manager has initialised
            // it.
            Engine.Ticking += () => Host.Initialize();
            Engine.Resetting += () =>
            {
                playerList.Clear();
                joysticks.Clear();
                lastActive = null;
                isReady = false;
                InitializedEvent = null;
            };
        }

        public sealed partial class PlayerHelper
        {
            // Players exist for any id asked (the game reads player 0 only).
            public Player GetPlayer(int playerId)
            {
                if (!playerList.TryGetValue(playerId, out Player p))
                {
                    playerList[playerId] = p = new Player(playerId);
                }
                return p;
            }
        }

        public sealed partial class ControllerHelper
        {
            public bool GetAnyButton(ControllerType controllerType)
            {
                return playerList.Values.Any(p => p.actions.Values.Any(a => a.pressed && a.source == controllerType));
            }

            public T GetLastActiveController<T>() where T : Controller
            {
                if (lastActive is T t)
                {
                    return t;
                }
                return typeof(T) == typeof(Joystick) ? (T)(Controller)joysticks.LastOrDefault(j => j.isConnected) : null;
            }
        }

        public sealed partial class TouchHelper
        {
            public int touchCount { get { return Input.touchCount; } }
            public Touch GetTouch(int index) { return Input.GetTouch(index); }
        }

        // The host's side, reached through Engine: readiness, controllers and per-action input state (nothing in src calls it).
        internal static partial class Host
        {
            // Makes Rewired ready and raises InitializedEvent; also happens by itself on the first frame.
            public static void Initialize()
            {
                if (isReady)
                {
                    return;
                }
                isReady = true;
                InitializedEvent?.Invoke();
            }

            // Connects a joystick, which becomes the last active controller.
            public static Joystick ConnectJoystick(string name, Guid hardwareTypeGuid, int axisCount = 6)
            {
                var j = new Joystick(name, joysticks.Count, hardwareTypeGuid, axisCount);
                joysticks.Add(j);
                lastActive = j;
                return j;
            }

            // Presses or releases an action's button from a controller of the given type; a press makes that controller last active.
            public static void SetButton(string actionName, bool pressed, ControllerType source = ControllerType.Joystick, int playerId = 0)
            {
                Player.ActionState a = Get(actionName, playerId, source);
                if (a.pressed != pressed)
                {
                    a.pressed = pressed;
                    a.changedFrame = Time.frameCount;
                }
                if (pressed)
                {
                    MarkActive(source);
                }
            }

            public static void SetAxis(string actionName, float value, ControllerType source = ControllerType.Joystick, int playerId = 0)
            {
                Get(actionName, playerId, source).axis = value;
                if (value != 0f)
                {
                    MarkActive(source);
                }
            }

            static Player.ActionState Get(string actionName, int playerId, ControllerType source)
            {
                Player p = players.GetPlayer(playerId);
                if (!p.actions.TryGetValue(actionName, out Player.ActionState a))
                {
                    p.actions[actionName] = a = new Player.ActionState();
                }
                a.source = source;
                return a;
            }

            static void MarkActive(ControllerType source)
            {
                switch (source)
                {
                    case ControllerType.Keyboard: lastActive = keyboard; break;
                    case ControllerType.Mouse: lastActive = mouse; break;
                    case ControllerType.Joystick:
                        if (!(lastActive is Joystick) && joysticks.Count > 0)
                        {
                            lastActive = joysticks[joysticks.Count - 1];
                        }
                        break;
                }
            }
        }
    }
}

// Only `using`-ed by src: the namespaces exist, nothing in them is called.
namespace Rewired.Utils.Libraries.TinyJson
{
}

namespace Rewired.UI.ControlMapper
{
}
