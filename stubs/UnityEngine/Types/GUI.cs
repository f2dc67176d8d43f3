// Stand-in for Unity's immediate-mode GUI events (Event, EventType) and Gizmos: OnGUI sees a Layout pass, a KeyDown event per key pressed this frame, then a Repaint pass; gizmos draw nothing (engine stand-in; see README).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum EventType { KeyDown = 4, Repaint = 7, Layout = 8, Used = 12 }

    public partial class Event
    {
        static Event pass;

        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }

        public void Use() { type = EventType.Used; }

        // The event being handled by OnGUI. Outside a pass (before the engine runs OnGUI through Pass),
        // even frames give a Layout event and odd frames a Repaint event.
        public static Event current
        {
            get { return pass ?? new Event { type = Time.frameCount % 2 == 0 ? EventType.Layout : EventType.Repaint }; }
        }

        // The events of one frame: Layout, a KeyDown for each key pressed this frame (with its character), then Repaint.
        internal static IEnumerable<Event> FrameEvents()
        {
            yield return new Event { type = EventType.Layout };
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>().Distinct().Where(k => k != KeyCode.None && k < KeyCode.Mouse0 && Input.GetKeyDown(k)))
            {
                yield return new Event { type = EventType.KeyDown, keyCode = k, character = Character(k) };
            }
            yield return new Event { type = EventType.Repaint };
        }

        static char Character(KeyCode k)
        {
            if (k >= KeyCode.A && k <= KeyCode.Z)
            {
                bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
                return (char)((shift ? 'A' : 'a') + (k - KeyCode.A));
            }
            switch (k)
            {
                case KeyCode.Space: return ' ';
                case KeyCode.Return: return '\n';
                case KeyCode.Tab: return '\t';
                case KeyCode.Backspace: return '\b';
                default: return '\0';
            }
        }

        // Runs onGUI once for each event of the frame with Event.current set to it: what the engine's OnGUI step does.
        internal static void Pass(System.Action onGUI)
        {
            try
            {
                foreach (Event e in FrameEvents().ToList())
                {
                    pass = e;
                    onGUI();
                }
            }
            finally
            {
                pass = null;
            }
        }
    }

    public static partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }
}
