// Stand-in for Unity's UnityEngine.Application, RuntimePlatform and Display (engine stand-in; see README).
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static Application()
        {
            Engine.Resetting += () =>
            {
                targetFrameRate = -1;
                platform = RuntimePlatform.WindowsPlayer;
                version = "1.0";
                logMessageReceived = null;
            };
        }

        /// <summary>
        /// Always true here; in Unity this is false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;

        // Host-settable: the player's platform and version.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static string version { get; set; } = "1.0";

        public static string streamingAssetsPath => Path.Combine(Engine.DataFolder, "streaming");

        public static string persistentDataPath
        {
            get
            {
                string path = Path.Combine(Engine.DataFolder, "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        internal static void RaiseLog(string text, LogType type)
        {
            // Listeners always get an empty stack trace here, while Unity passes one.
            logMessageReceived?.Invoke(text, "", type);
        }
    }

    public partial class Display
    {
        public static Display[] displays { get; } = { new Display() };

        public int renderingWidth => Screen.width;
        public int renderingHeight => Screen.height;
    }
}
