// Stand-in for the way Unity calls a script's messages (headless engine stand-in): Awake, Start,
// Update and the others are found by name on the script's own class, public or not, and called by
// reflection; an exception is logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    /// <summary>
    /// Finds a message by name and parameter count on the class and its bases, stopping before
    /// Behaviour or Object, and caches each lookup, misses included. It then invokes the message; a
    /// Start that returns an IEnumerator is started as a coroutine, as in Unity.
    /// </summary>
    internal static class LifeCycle
    {
        private static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argc)
        {
            var key = type.FullName + ":" + name + ":" + argc;
            MethodInfo found;
            lock (cache)
                if (cache.TryGetValue(key, out found))
                    return found;
            for (var t = type; t != null && t != typeof(Behaviour) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc)
                    {
                        found = m;
                        break;
                    }
                if (found != null)
                    break;
            }
            lock (cache)
                cache[key] = found;
            return found;
        }

        internal static object Call(Object target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name, args.Length);
            if (m == null)
                return null;
            var result = Invoke(target, m, args);
            var routine = result as IEnumerator;
            var mb = target as MonoBehaviour;
            if (routine != null && mb != null && name == "Start")
                mb.StartCoroutine(routine);
            return result;
        }

        internal static bool HasMethod(Object target, string name, object value)
        {
            return (value == null && Find(target.GetType(), name, 0) != null) || Find(target.GetType(), name, 1) != null;
        }

        internal static object CallByName(Object target, string name, object value)
        {
            var m = value == null ? Find(target.GetType(), name, 0) : null;
            if (m != null)
                return Invoke(target, m, new object[0]);
            m = Find(target.GetType(), name, 1);
            if (m == null)
            {
                UnityEngine.Debug.LogWarning("Method " + name + " not found on " + target.GetType().Name);
                return null;
            }
            return Invoke(target, m, new[] { value });
        }

        private static object Invoke(Object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                UnityEngine.Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
