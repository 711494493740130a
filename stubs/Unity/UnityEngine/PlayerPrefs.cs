// Stand-in for Unity's PlayerPrefs (headless engine stand-in): kept in a JSON file, whose path the
// environment variable UNITY_STANDIN_PLAYERPREFS may set (default: PlayerPrefs.json in
// Application.persistentDataPath); written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static readonly object sync = new object();
        private static Store store;

        internal static string FilePath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_STANDIN_PLAYERPREFS");
                return string.IsNullOrEmpty(path) ? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json") : Path.GetFullPath(path);
            }
        }

        private static Store Data
        {
            get
            {
                if (store == null)
                {
                    var path = FilePath;
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
                }
                return store;
            }
        }

        private static void Changed()
        {
            var path = FilePath;
            var dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(path, JsonSerializer.Serialize(store));
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            lock (sync)
            {
                int v;
                return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (sync)
            {
                Remove(key);
                Data.ints[key] = value;
                Changed();
            }
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            lock (sync)
            {
                float v;
                return Data.floats.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (sync)
            {
                Remove(key);
                Data.floats[key] = value;
                Changed();
            }
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            lock (sync)
            {
                string v;
                return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (sync)
            {
                Remove(key);
                Data.strings[key] = value ?? "";
                Changed();
            }
        }

        public static bool HasKey(string key)
        {
            lock (sync)
                return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (sync)
            {
                Remove(key);
                Changed();
            }
        }

        public static void DeleteAll()
        {
            lock (sync)
            {
                store = new Store();
                Changed();
            }
        }

        /// <summary>
        /// Empty in this stub, since each Set, DeleteKey and DeleteAll call already rewrites the
        /// file through Changed; Unity's Save writes changes that would otherwise only reach disk
        /// on quit.
        /// </summary>
        public static void Save() { }

        private static void Remove(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }
    }
}
