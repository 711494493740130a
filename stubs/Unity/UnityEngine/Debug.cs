// Stand-in for Unity's Debug (headless engine stand-in): the log goes to standard output, and to
// Application.logMessageReceived as in Unity.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object sync = new object();

        /// <summary>
        /// Always false here, whereas in Unity it is true in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        public static Logger logger { get; } = new Logger();

        internal static void Write(LogType type, object message)
        {
            if (!logger.logEnabled)
                return;
            var text = message == null ? "Null" : message.ToString();
            lock (sync)
            {
                var prefix = type == LogType.Log ? "" : "[" + type + "] ";
                Console.Out.WriteLine(prefix + text);
                Console.Out.Flush();
            }
            Application.RaiseLog(text, type);
        }

        public static void Log(object message) { Write(LogType.Log, message); }

        /// <summary>
        /// The context object is ignored here, whereas Unity uses it to link the console entry to
        /// that object.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }

        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }

        public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }

        public static void LogWarning(object message) { Write(LogType.Warning, message); }

        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }

        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }

        public static void LogError(object message) { Write(LogType.Error, message); }

        public static void LogError(object message, Object context) { Write(LogType.Error, message); }

        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }

        public static void Assert(bool condition)
        {
            if (!condition)
                Write(LogType.Assert, "Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
                Write(LogType.Assert, message);
        }

        /// <summary>
        /// Draws nothing, whereas Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

        public static void DrawRay(Vector3 start, Vector3 dir) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        /// <summary>
        /// Does nothing, whereas Unity pauses the Editor.
        /// </summary>
        public static void Break() { }
    }
}
