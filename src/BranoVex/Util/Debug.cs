/*
 * Game code logs through these static wrappers instead of calling UnityEngine.Debug directly. Each
 * member passes its arguments unchanged to the UnityEngine.Debug member of the same name, so Unity
 * still handles formatting, context highlighting and filtering.
 */
namespace BranoVex.Util
{
    /// <summary>
    /// The game's log, forwarded to Unity's.
    /// </summary>
    public static class Debug
    {
        /// <summary>
        /// True in development builds and in the Editor, as Unity reports it, so callers can skip
        /// work that only debug output needs.
        /// </summary>
        public static bool isDebugBuild
        {
            get { return UnityEngine.Debug.isDebugBuild; }
        }

        public static void Log(object message)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void Log(object message, UnityEngine.Object context)
        {
            UnityEngine.Debug.Log(message, context);
        }

        /// <summary>
        /// Unity applies string.Format rules to format and args.
        /// </summary>
        public static void LogFormat(string format, params object[] args)
        {
            UnityEngine.Debug.LogFormat(format, args);
        }

        public static void LogWarning(object message)
        {
            UnityEngine.Debug.LogWarning(message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            UnityEngine.Debug.LogWarningFormat(format, args);
        }

        public static void LogError(object message)
        {
            UnityEngine.Debug.LogError(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            UnityEngine.Debug.LogErrorFormat(format, args);
        }
    }
}
