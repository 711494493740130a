// Stand-in for Unity's SystemInfo (headless engine stand-in): deviceUniqueIdentifier is stable per
// PlayerPrefs file, or the value of UNITY_STANDIN_DEVICE_ID so two clients can run side by side.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                var id = Environment.GetEnvironmentVariable("UNITY_STANDIN_DEVICE_ID");
                if (!string.IsNullOrEmpty(id))
                    return id;
                using (var sha = SHA1.Create())
                {
                    var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(PlayerPrefs.FilePath));
                    return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                }
            }
        }

        public static string deviceModel { get { return "Stand-in PC"; } }

        public static string deviceName { get { return Environment.MachineName; } }

        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }

        public static int systemMemorySize { get { return 8192; } }

        public static int processorCount { get { return Environment.ProcessorCount; } }

        public static string graphicsDeviceName { get { return "none"; } }
    }
}
