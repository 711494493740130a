using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace EatMeTests
{
    /// <summary>
    /// Before any game or engine code runs, the test process gets its own data folder: a copy of
    /// the game's Resources whose auth URL points at free local ports, and fresh PlayerPrefs and
    /// device id, so tests never meet a developer's server or saved state.
    /// </summary>
    public static class TestEnvironment
    {
        public static string Folder { get; private set; }
        public static string ConfigPath { get; private set; }
        public static int AuthPort { get; private set; }
        public static int MasterPort { get; private set; }
        public static int WsPort { get; private set; }

        [ModuleInitializer]
        internal static void Initialize()
        {
            Folder = Path.Combine(Path.GetTempPath(), "eatme-tests-" + Guid.NewGuid().ToString("N"));
            var resources = Path.Combine(Folder, "Resources");
            Copy(Path.Combine(AppContext.BaseDirectory, "Resources"), resources);
            AuthPort = FreePort();
            MasterPort = FreePort();
            WsPort = FreePort();
            ConfigPath = Path.Combine(resources, "Config", "CallezaTollBoxConfig.json");
            File.WriteAllText(ConfigPath, File.ReadAllText(ConfigPath).Replace("127.0.0.1:18080", "127.0.0.1:" + AuthPort));
            Environment.SetEnvironmentVariable("UNITY_STANDIN_RESOURCES", resources);
            Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA_PATH", Folder);
            Environment.SetEnvironmentVariable("UNITY_STANDIN_PLAYERPREFS", Path.Combine(Folder, "PlayerPrefs.json"));
            Environment.SetEnvironmentVariable("UNITY_STANDIN_DEVICE_ID", "test-device-" + Guid.NewGuid().ToString("N"));
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (var dir in Directory.GetDirectories(from))
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
