// Stand-in for Unity's UnityEngine.Input, Touch, KeyCode, Screen, Resolution and Cursor: state that the host sets through Engine (engine stand-in; see README).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool anyKey { get { return held.Count > 0; } }
        internal static readonly List<Touch> touches = new List<Touch>();
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
            {
                pressed.Add(key);
            }
            else if (!down && held.Remove(key))
            {
                released.Add(key);
            }
        }

        internal static void EndFrame()
        {
            pressed.Clear();
            released.Clear();
            mouseScrollDelta = Vector2.zero;
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
            touches.Clear();
        }
    }

    public struct Touch
    {
        /// <summary>
        /// Only deltaPosition exists here, while Unity's Touch also carries position, phase,
        /// fingerId and more.
        /// </summary>
        public Vector2 deltaPosition;
    }

    // Unity's values.
    public enum FullScreenMode { FullScreenWindow = 1, Windowed = 3 }

    public partial struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed numbers that only the host or SetResolution change, not the real window
        /// size that Unity reports.
        /// </summary>
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static bool fullScreen { get { return fullScreenMode != FullScreenMode.Windowed; } set { fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; } }

        // The display's modes: those the host sets (Engine.SetResolutions), else 720p and 1080p at 60 Hz and the current size.
        internal static Resolution[] modes;
        // The refresh rate the game last asked for.
        internal static int refreshRate;

        public static Resolution[] resolutions
        {
            get
            {
                return modes != null ? (Resolution[])modes.Clone() : new[] { new Vector2Int(1280, 720), new Vector2Int(1920, 1080), new Vector2Int(width, height) }.Distinct()
                    .Select(s => new Resolution { width = s.x, height = s.y, refreshRate = 60 }).ToArray();
            }
        }

        public static void SetResolution(int w, int h, FullScreenMode mode, int preferredRefreshRate = 0)
        {
            // The new size takes effect at once here, whereas Unity applies a resolution switch
            // only when the current frame ends.
            width = w;
            height = h;
            fullScreenMode = mode;
            refreshRate = preferredRefreshRate;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
