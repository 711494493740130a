// Stand-in for Unity's GameObject (headless engine stand-in): components, activation with the
// life-cycle calls it triggers, tags and the scene searches.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// Keeps components in one list with the transform first, skips components flagged destroyed in
    /// lookups, and routes activation through the engine's live snapshot; tags are unchecked
    /// strings.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool constructing;
        internal bool active = true;
        private string objectTag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Engine.CreatingAssets;
            // Every object gets a RectTransform here, where Unity's new GameObject gets a plain
            // Transform.
            var t = new RectTransform();
            t.go = this;
            this.components.Add(t);
            Engine.Register(this);
            foreach (var type in components)
                AddComponent(type);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Takes any int, where Unity's setter rejects layers outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return objectTag; }
            // Any string is taken here and null becomes "Untagged", where Unity throws for a tag
            // that is not defined.
            set { objectTag = value ?? "Untagged"; }
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                var p = transform.parent;
                return active && (ReferenceEquals(p, null) || p.gameObject.activeInHierarchy);
            }
        }

        public bool isStatic { get; set; }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            var was = Engine.SnapshotLive(this);
            active = value;
            Engine.ApplyLiveChanges(was);
        }

        public bool CompareTag(string tag) { return objectTag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (var c in components)
                if (c.GetType().Name == type && !c.destroyed)
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var c in components)
                if (c is T && !c.destroyed)
                    results.Add((T)(object)c);
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (var c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                var c = GetComponent(type);
                if (c != null)
                    return c;
            }
            foreach (var child in transform.ChildList())
            {
                var c = child.gameObject.GetComponentInChildren(type, includeInactive);
                if (c != null)
                    return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(typeof(T), includeInactive, c => list.Add((T)(object)c));
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(typeof(T), includeInactive, c => results.Add((T)(object)c));
        }

        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            CollectInChildren(type, includeInactive, list.Add);
            return list.ToArray();
        }

        private void CollectInChildren(Type type, bool includeInactive, Action<Component> add)
        {
            if (includeInactive || activeInHierarchy)
                foreach (var c in components)
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                        add(c);
            foreach (var child in transform.ChildList())
                child.gameObject.CollectInChildren(type, includeInactive, add);
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        /// <summary>
        /// Walks every parent whether active or not, where Unity's version without includeInactive
        /// returns only components on active objects.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (var t = transform; !ReferenceEquals(t, null); t = t.parent)
            {
                var c = t.gameObject.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        /// <summary>
        /// includeInactive is ignored and inactive parents always count, where Unity leaves them
        /// out unless it is true.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = transform; !ReferenceEquals(t, null); t = t.parent)
                list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            var received = false;
            // Calls receivers even when the object is inactive, where Unity sends no messages to
            // inactive objects.
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour && LifeCycle.HasMethod(c, methodName, value))
                {
                    received = true;
                    LifeCycle.CallByName(c, methodName, value);
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            SendMessage(methodName, parameter, options);
            foreach (var child in transform.ChildList())
                child.gameObject.BroadcastMessage(methodName, parameter, options);
        }

        public static GameObject Find(string name)
        {
            foreach (var root in Engine.Roots())
            {
                if (!root.activeInHierarchy)
                    continue;
                if (root.name == name)
                    return root;
                var found = root.transform.FindDeep(name, true);
                if (found != null)
                    return found.gameObject;
            }
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in Engine.Roots())
                    if (root.activeInHierarchy && root.name == parts[0])
                    {
                        var t = root.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy)
                            return t.gameObject;
                    }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        /// <summary>
        /// An undefined tag just finds nothing and gives null here, where Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Engine.AllGameObjects())
                if (go.activeInHierarchy && go.objectTag == tag)
                    return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in Engine.AllGameObjects())
                if (go.activeInHierarchy && go.objectTag == tag)
                    list.Add(go);
            return list.ToArray();
        }
    }
}
