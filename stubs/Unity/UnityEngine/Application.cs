// Stand-in for Unity's Application (headless engine stand-in): a desktop player; Quit ends the
// stand-in's frame loop, OpenURL logs the address.
using System;
using System.IO;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// Reports a fixed desktop player that is never the editor and always playing, with settable
    /// build settings and quitting handed to the engine loop.
    /// </summary>
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string text, LogType type)
        {
            var handler = logMessageReceived;
            if (handler != null)
                handler(text, "", type);
        }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static bool isEditor { get { return false; } }

        public static bool isMobilePlatform { get { return false; } }

        public static bool isPlaying { get { return true; } }

        public static bool isFocused { get { return true; } }

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string temporaryCachePath { get { return Path.GetTempPath(); } }

        public static string absoluteURL { get { return ""; } }

        public static string dataPath { get { return AppContext.BaseDirectory; } }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static string version { get; set; } = "1.0";

        public static string identifier { get; set; } = "com.example.eatme";

        public static string bundleIdentifier { get { return identifier; } }

        public static string productName { get; set; } = "EatMe";

        public static string companyName { get; set; } = "";

        public static string unityVersion { get { return "stand-in"; } }

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) { }

        public static void Quit() { Engine.QuitRequested = true; }

        /// <summary>
        /// The exit code is ignored here, unlike Unity, which uses it as the process exit code.
        /// </summary>
        public static void Quit(int exitCode) { Engine.QuitRequested = true; }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }
}
