// Stand-in for Unity's Resources (headless engine stand-in). A ScriptableObject or TextAsset is
// read from <Resources>/<path>.json (the game's src/Resources, copied beside the build; the
// environment variable UNITY_STANDIN_RESOURCES may name another folder); a GameObject or component
// path whose last segment names a component type of the loaded assemblies gives a prefab carrying
// that component; anything else (sprites, audio, art) is a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.IO;
using UnityStandIn;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();
        private static int scannedAssemblies;

        internal static string Root
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("UNITY_STANDIN_RESOURCES");
                return string.IsNullOrEmpty(root) ? Path.Combine(AppContext.BaseDirectory, "Resources") : root;
            }
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = systemTypeInstance.FullName + "|" + path;
            Object found;
            if (cache.TryGetValue(key, out found) && Object.IsAlive(found))
                return found;
            found = Create(path, systemTypeInstance);
            cache[key] = found;
            return found;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            foreach (var o in LoadAll(path, typeof(T)))
                list.Add((T)o);
            return list.ToArray();
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var list = new List<Object>();
            var dir = Path.Combine(Root, path);
            // Only .json files are listed for ScriptableObject or TextAsset requests, and only
            // .prefab files for GameObject, Object or component requests, so other asset types
            // give an empty array in this stub, where Unity returns the matching assets found in
            // the folder.
            if (Directory.Exists(dir) && (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) || systemTypeInstance == typeof(TextAsset)))
                foreach (var file in Directory.GetFiles(dir, "*.json"))
                    list.Add(Load(path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(file), systemTypeInstance));
            if (Directory.Exists(dir) && (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object) || typeof(Component).IsAssignableFrom(systemTypeInstance)))
            {
                var files = Directory.GetFiles(dir, "*.prefab");
                Array.Sort(files, StringComparer.Ordinal);
                foreach (var file in files)
                {
                    var loaded = Load(path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(file), systemTypeInstance);
                    if (loaded != null)
                        list.Add(loaded);
                }
            }
            return list.ToArray();
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest(Load(path, type)); }

        /// <summary>
        /// Nothing is freed in this stub and the Load cache keeps every object it holds; Unity
        /// unloads assets that nothing references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        /// <summary>
        /// Empty in this stub, so a later Load of the same path and type returns the same cached
        /// object; Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        private static string FindFile(string path)
        {
            var json = Path.Combine(Root, path + ".json");
            if (File.Exists(json))
                return json;
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (dir != null && Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                    return f;
            return null;
        }

        private static Object Create(string path, Type type)
        {
            var name = path.Substring(path.LastIndexOf('/') + 1);
            var file = FindFile(path);
            // When no file is found, file stays null and this still returns a new instance with
            // default field values, whereas Unity's Load returns null for a missing asset.
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var so = ScriptableObject.CreateInstance(type, o =>
                {
                    if (file != null)
                        JsonUtility.FromJsonOverwrite(File.ReadAllText(file), o);
                });
                so.name = name;
                return so;
            }
            var prefabFile = Path.Combine(Root, path + ".prefab");
            if ((type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type)) && File.Exists(prefabFile))
            {
                var described = PrefabFile.Load(prefabFile, name);
                return typeof(Component).IsAssignableFrom(type) ? (Object)described.GetComponent(type) : described;
            }
            // With no file, a TextAsset request still gets an empty TextAsset in this stub, where
            // Unity returns null.
            if (type == typeof(TextAsset) || (type == typeof(Object) && file != null && ComponentType(name) == null))
                return new TextAsset(file == null ? new byte[0] : File.ReadAllBytes(file)) { name = name };
            if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                var componentType = ComponentType(name);
                if (typeof(Component).IsAssignableFrom(type) && (componentType == null || !type.IsAssignableFrom(componentType)))
                    componentType = type.IsAbstract ? null : type;
                var prefab = Prefab(name, componentType);
                if (typeof(Component).IsAssignableFrom(type))
                    return componentType == null ? null : prefab.GetComponent(type);
                return prefab;
            }
            return SceneFiller.Placeholder(type, name);
        }

        internal static GameObject Prefab(string name, Type componentType)
        {
            var before = Engine.CreatingAssets;
            Engine.CreatingAssets = true;
            try
            {
                var go = new GameObject(name);
                if (componentType != null && componentType != typeof(Transform) && componentType != typeof(RectTransform))
                    go.AddComponent(componentType);
                return go;
            }
            finally
            {
                Engine.CreatingAssets = before;
            }
        }

        internal static Type ComponentType(string name)
        {
            Type found;
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            lock (componentTypes)
            {
                if (assemblies.Length != scannedAssemblies)
                {
                    componentTypes.Clear();
                    scannedAssemblies = assemblies.Length;
                }
                if (componentTypes.TryGetValue(name, out found))
                    return found;
            }
            foreach (var a in assemblies)
            {
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (var t in types)
                    if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                    {
                        found = t;
                        break;
                    }
                if (found != null)
                    break;
            }
            lock (componentTypes)
                componentTypes[name] = found;
            return found;
        }
    }
}
