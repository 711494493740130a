// Stand-in for Unity's ScriptableObject (headless engine stand-in): CreateInstance fills the
// serialized fields as an asset would, then calls Awake and OnEnable.
using System;
using UnityStandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type) { return CreateInstance(type, null); }

        public static ScriptableObject CreateInstance(string className)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var t in a.GetTypes())
                    if (t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t))
                        return CreateInstance(t);
            return null;
        }

        /// <summary>
        /// Unity's public API has no overload like this one; its callback runs after the default
        /// field fill and before Awake and OnEnable.
        /// </summary>
        internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> deserialize)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            SceneFiller.Fill(so, null);
            if (deserialize != null)
                deserialize(so);
            LifeCycle.Call(so, "Awake");
            LifeCycle.Call(so, "OnEnable");
            return so;
        }
    }
}
