// Stand-in for Unity's Component (headless engine stand-in): the link to its GameObject and the
// component searches that forward to it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        internal bool started;
        internal bool enabledCalled;

        public GameObject gameObject { get { return go; } }

        /// <summary>
        /// Null when the component has no GameObject, whereas a live Unity component always has
        /// one, so its transform is never null there.
        /// </summary>
        public Transform transform { get { return go == null ? null : go.transform; } }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        internal override string GetObjectName() { return go == null ? base.GetObjectName() : go.name; }

        internal override void SetObjectName(string value)
        {
            if (go == null)
                base.SetObjectName(value);
            else
                go.name = value;
        }

        public bool CompareTag(string tag) { return go.CompareTag(tag); }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        public Component GetComponent(Type type) { return go.GetComponent(type); }

        public Component GetComponent(string type) { return go.GetComponent(type); }

        public T[] GetComponents<T>() { return go.GetComponents<T>(); }

        public void GetComponents<T>(List<T> results) { go.GetComponents(results); }

        public Component[] GetComponents(Type type) { return go.GetComponents(type); }

        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }

        public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }

        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { go.GetComponentsInChildren(includeInactive, results); }

        public void GetComponentsInChildren<T>(List<T> results) { go.GetComponentsInChildren(results); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }

        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

        public Component GetComponentInParent(Type type) { return go.GetComponentInParent(type); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return go.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { go.SendMessage(methodName); }

        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            go.BroadcastMessage(methodName, parameter, options);
        }
    }
}
