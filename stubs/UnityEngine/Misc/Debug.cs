// Stand-in for Unity's UnityEngine.Debug and LogType: writes to the console and raises Application.logMessageReceived (engine stand-in; see README).
namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static partial class Debug
    {
        static Debug()
        {
            Engine.Resetting += () => isDebugBuild = false;
        }

        // A release player by default; the host may set it.
        public static bool isDebugBuild { get; set; }

        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// Each context argument is ignored here; in the Unity editor it highlights that object
        /// when the message is clicked.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(System.Exception exception) => Write(LogType.Exception, exception);

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            System.Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLog(text, type);
        }
    }
}
