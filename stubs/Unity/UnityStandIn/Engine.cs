// Stand-in for the Unity player loop (headless engine stand-in): the scene's objects, the life
// cycle as activation changes, and the one frame-loop entry (RunFrame, Run, RunUntil) that the
// example program and the tests call.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    /// <summary>
    /// Holds the scene as a list of root objects plus a flat list of components, and drives every
    /// message from them. Adding a component or changing activation calls Awake, OnEnable and
    /// OnDisable through LifeCycle. RunFrame runs the posted actions and the per-frame messages
    /// under one lock, and hands the Invoke and coroutine passes to Invokes and Coroutines.
    /// </summary>
    public static class Engine
    {
        private static readonly object sync = new object();
        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Component> components = new List<Component>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Queue<Action> posted = new Queue<Action>();
        private static float fixedAccumulator;
        private static int mainThreadId = -1;

        internal static bool CreatingAssets;
        private static List<Component> deferred;

        /// <summary>True once Application.Quit was called; Run stops at the end of that frame.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Frames a second that Run aims at.</summary>
        public static int FrameRate = 60;

        public static bool IsMainThread
        {
            get { return mainThreadId < 0 || Thread.CurrentThread.ManagedThreadId == mainThreadId; }
        }

        /// <summary>Runs an action on the frame loop's thread at the start of the next frame.</summary>
        public static void Post(Action action)
        {
            lock (posted)
                posted.Enqueue(action);
        }

        internal static void Register(GameObject go)
        {
            if (!go.isAsset)
                roots.Add(go);
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.isAsset && !go.destroyed && !roots.Contains(go))
                roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        internal static int RootIndex(GameObject go) { return roots.IndexOf(go); }

        internal static void SetRootIndex(GameObject go, int index)
        {
            if (!roots.Remove(go))
                return;
            roots.Insert(Mathf.Clamp(index, 0, roots.Count), go);
        }

        internal static List<GameObject> Roots() { return new List<GameObject>(roots); }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (var root in Roots())
                foreach (var go in Tree(root))
                    yield return go;
        }

        internal static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject>();
            AddTree(root, list);
            return list;
        }

        private static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var c in go.transform.children)
                AddTree(c.gameObject, list);
        }

        internal static bool IsLive(GameObject go)
        {
            return !ReferenceEquals(go, null) && !go.destroyed && !go.isAsset && !go.constructing && go.activeInHierarchy;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject))
            {
                foreach (var go in AllGameObjects())
                    if (IsLive(go))
                        yield return go;
                yield break;
            }
            foreach (var c in components.ToArray())
                if (type.IsInstanceOfType(c) && !c.destroyed && IsLive(c.go))
                    yield return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform))
                return go.transform;
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
            {
                UnityEngine.Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && go.GetComponent(r) == null && !r.IsAbstract)
                        AddComponent(go, r);
            var c = CreateRaw(go, type);
            if (c == null)
                return null;
            SceneFiller.Fill(c, go);
            if (deferred != null && !go.isAsset)
                deferred.Add(c);
            else if (IsLive(go))
                Activate(c);
            return c;
        }

        internal static Component CreateRaw(GameObject go, Type type)
        {
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e.InnerException ?? e);
                return null;
            }
            c.go = go;
            go.components.Add(c);
            if (!go.isAsset)
                components.Add(c);
            return c;
        }

        internal static void Activate(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                LifeCycle.Call(c, "Awake");
            }
            var b = c as Behaviour;
            if (b != null && b.enabled && !c.enabledCalled && !c.destroyed && IsLive(c.go))
            {
                c.enabledCalled = true;
                LifeCycle.Call(c, "OnEnable");
            }
        }

        private static void Deactivate(Component c)
        {
            if (c.enabledCalled)
            {
                c.enabledCalled = false;
                LifeCycle.Call(c, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.destroyed || !IsLive(b.go))
                return;
            if (b.enabled)
                Activate(b);
            else
                Deactivate(b);
        }

        internal static List<KeyValuePair<GameObject, bool>> SnapshotLive(GameObject root)
        {
            var list = new List<KeyValuePair<GameObject, bool>>();
            foreach (var go in Tree(root))
                list.Add(new KeyValuePair<GameObject, bool>(go, IsLive(go)));
            return list;
        }

        internal static void ApplyLiveChanges(List<KeyValuePair<GameObject, bool>> before)
        {
            foreach (var entry in before)
            {
                var go = entry.Key;
                var now = IsLive(go);
                if (now == entry.Value)
                    continue;
                foreach (var c in go.components.ToArray())
                {
                    if (c.destroyed)
                        continue;
                    if (now && IsLive(go))
                        Activate(c);
                    else if (!now)
                        Deactivate(c);
                }
                if (!now)
                    Coroutines.StopAllOn(go);
            }
        }

        /// <summary>Awake and OnEnable for a new hierarchy, children before their parents (the
        /// order Unity's prefab instantiation gives, which scripts calling into children rely on).</summary>
        internal static void ActivateTree(GameObject root)
        {
            var tree = Tree(root);
            tree.Reverse();
            foreach (var go in tree)
                if (IsLive(go))
                    foreach (var c in go.components.ToArray())
                        if (!c.destroyed && IsLive(go))
                            Activate(c);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!Object.IsAlive(obj))
                return;
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void ProcessDestroys()
        {
            if (pendingDestroy.Count == 0)
                return;
            foreach (var entry in pendingDestroy.ToArray())
                if (entry.Value <= Time.time)
                {
                    pendingDestroy.Remove(entry);
                    DestroyNow(entry.Key);
                }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj))
                return;
            var go = obj as GameObject;
            if (go != null)
            {
                var tree = Tree(go);
                foreach (var g in tree)
                    foreach (var c in g.components.ToArray())
                        Deactivate(c);
                foreach (var g in tree)
                {
                    foreach (var c in g.components.ToArray())
                        DestroyComponent(c);
                    g.destroyed = true;
                    Coroutines.StopAllOn(g);
                }
                var p = go.transform.parentTransform;
                if (!ReferenceEquals(p, null))
                    p.children.Remove(go.transform);
                roots.Remove(go);
                return;
            }
            var comp = obj as Component;
            if (comp != null)
            {
                // Destroying a Transform here does nothing and logs nothing; Unity logs an error
                // that a Transform can't be destroyed.
                if (comp is Transform)
                    return;
                Deactivate(comp);
                DestroyComponent(comp);
                comp.go.components.Remove(comp);
                return;
            }
            if (obj is ScriptableObject)
            {
                LifeCycle.Call(obj, "OnDisable");
                LifeCycle.Call(obj, "OnDestroy");
            }
            obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.awoken && !(c is Transform))
                LifeCycle.Call(c, "OnDestroy");
            c.destroyed = true;
            components.Remove(c);
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
            }
        }

        private static void CallOnLive(string method, object arg, bool onlyEnabled, bool startFirst)
        {
            foreach (var c in components.ToArray())
            {
                if (c.destroyed || !IsLive(c.go) || !(c is MonoBehaviour))
                    continue;
                if (onlyEnabled && !c.enabledCalled)
                    continue;
                if (startFirst && !c.started)
                {
                    c.started = true;
                    LifeCycle.Call(c, "Start");
                    if (c.destroyed || !c.enabledCalled)
                        continue;
                }
                if (arg == null)
                    LifeCycle.Call(c, method);
                else
                    LifeCycle.Call(c, method, arg);
            }
        }

        private static void RunStarts()
        {
            foreach (var c in components.ToArray())
                if (!c.started && c.enabledCalled && !c.destroyed && c is MonoBehaviour && IsLive(c.go))
                {
                    c.started = true;
                    LifeCycle.Call(c, "Start");
                }
        }

        private static void RunPosted()
        {
            while (true)
            {
                Action a;
                lock (posted)
                {
                    if (posted.Count == 0)
                        return;
                    a = posted.Dequeue();
                }
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }

        /// <summary>Loads a scene as Unity does: every object that build creates exists before the
        /// first Awake runs; then Awake and OnEnable run in the order the components were added.</summary>
        public static void LoadScene(Action build)
        {
            lock (sync)
            {
                var outer = deferred;
                deferred = new List<Component>();
                List<Component> created;
                try
                {
                    build();
                }
                finally
                {
                    created = deferred;
                    deferred = outer;
                }
                foreach (var c in created)
                    if (!c.destroyed && IsLive(c.go))
                        Activate(c);
            }
        }

        /// <summary>Runs one frame: Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end of frame.</summary>
        public static void RunFrame()
        {
            lock (sync)
            {
                mainThreadId = Thread.CurrentThread.ManagedThreadId;
                Time.BeginFrame();
                RunPosted();
                RunStarts();
                fixedAccumulator += Time.deltaTime;
                // Catch-up is capped at five FixedUpdate steps a frame, and any time still over
                // one step afterwards is dropped; Unity bounds catch-up by Time.maximumDeltaTime
                // instead. With a step of 0.02 and 0.15 accumulated, five steps leave 0.05, which
                // is over 0.02, so the accumulator resets to 0.
                for (var i = 0; i < 5 && fixedAccumulator >= Time.fixedDeltaTime; i++)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    CallOnLive("FixedUpdate", null, true, false);
                }
                if (fixedAccumulator > Time.fixedDeltaTime)
                    fixedAccumulator = 0f;
                CallOnLive("Update", null, true, true);
                Invokes.Run();
                Coroutines.Run(false);
                CallOnLive("LateUpdate", null, true, false);
                Coroutines.Run(true);
                ProcessDestroys();
            }
        }

        /// <summary>Runs frames at FrameRate until Application.Quit or the given seconds pass.</summary>
        public static void Run(double seconds = double.PositiveInfinity)
        {
            var clock = Stopwatch.StartNew();
            while (!QuitRequested && clock.Elapsed.TotalSeconds < seconds)
            {
                var frameStart = clock.Elapsed.TotalSeconds;
                RunFrame();
                var rest = 1.0 / Math.Max(1, FrameRate) - (clock.Elapsed.TotalSeconds - frameStart);
                if (rest > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(rest));
            }
            if (QuitRequested)
                SendApplicationQuit();
        }

        /// <summary>Runs frames until the condition holds (true) or the timeout passes (false).</summary>
        public static bool RunUntil(Func<bool> condition, double timeoutSeconds = 10)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > timeoutSeconds || QuitRequested)
                    return false;
                var frameStart = clock.Elapsed.TotalSeconds;
                RunFrame();
                var rest = 1.0 / Math.Max(1, FrameRate) - (clock.Elapsed.TotalSeconds - frameStart);
                if (rest > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(rest));
            }
            return true;
        }

        /// <summary>The player going to the background (true) or coming back (false).</summary>
        public static void SendApplicationPause(bool paused)
        {
            lock (sync)
                CallOnLive("OnApplicationPause", paused, false, false);
        }

        public static void SendApplicationFocus(bool focused)
        {
            lock (sync)
                CallOnLive("OnApplicationFocus", focused, false, false);
        }

        internal static void SendApplicationQuit()
        {
            lock (sync)
                CallOnLive("OnApplicationQuit", null, false, false);
        }
    }
}
