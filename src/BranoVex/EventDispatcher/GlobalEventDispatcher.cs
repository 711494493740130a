/*
 * Routes events by their exact runtime type. AddEventListener files each [EventListener] method
 * with one parameter, base-class methods included, under that parameter's type; BroadcastEvent
 * calls every method filed under the event's type; RemoveEventListener drops an object from every
 * type. The single shared instance, GED, also creates the Unity object that turns engine callbacks
 * into events.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BranoVex.EventDispatcher.Unity;
using UnityEngine;

namespace BranoVex.EventDispatcher
{
    /// <summary>
    /// Hands each broadcast event to the [EventListener] methods of the registered objects whose
    /// parameter is exactly the event's type. Unity's pause, focus, quit and fixed-update calls
    /// arrive as events too, through the UnityEventDispatcher it creates.
    /// </summary>
    public class GlobalEventDispatcher
    {
        public static readonly GlobalEventDispatcher GED = new GlobalEventDispatcher();

        private readonly Dictionary<Type, List<KeyValuePair<object, MethodInfo>>> listeners = new Dictionary<Type, List<KeyValuePair<object, MethodInfo>>>();

        private GlobalEventDispatcher()
        {
            var unityEvents = new GameObject(typeof(UnityEventDispatcher).Name);
            // Kept across scene loads, so engine callbacks keep arriving as events after the first
            // scene is replaced.
            UnityEngine.Object.DontDestroyOnLoad(unityEvents);
            unityEvents.AddComponent<UnityEventDispatcher>();
        }

        public void AddEventListener(object listener)
        {
            lock (listeners)
            {
                // DeclaredOnly yields only each class's own methods, so every base class is
                // scanned to find private listeners declared there.
                for (var type = listener.GetType(); type != null; type = type.BaseType)
                {
                    foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var parameters = method.GetParameters();
                        if (!method.IsDefined(typeof(EventListenerAttribute), false) || parameters.Length != 1)
                        {
                            continue;
                        }
                        List<KeyValuePair<object, MethodInfo>> list;
                        if (!listeners.TryGetValue(parameters[0].ParameterType, out list))
                        {
                            list = new List<KeyValuePair<object, MethodInfo>>();
                            listeners[parameters[0].ParameterType] = list;
                        }
                        var entry = new KeyValuePair<object, MethodInfo>(listener, method);
                        // The same object registered twice still gets each event once.
                        if (!list.Contains(entry))
                        {
                            list.Add(entry);
                        }
                    }
                }
            }
        }

        public void RemoveEventListener(object listener)
        {
            lock (listeners)
            {
                foreach (var list in listeners.Values)
                {
                    // Compared by reference, across every event type.
                    list.RemoveAll(entry => ReferenceEquals(entry.Key, listener));
                }
            }
        }

        public void BroadcastEvent(DispatchedEvent evt)
        {
            List<KeyValuePair<object, MethodInfo>> list;
            lock (listeners)
            {
                // A listener whose parameter is a base type or interface of the event is never
                // called.
                if (!listeners.TryGetValue(evt.GetType(), out list))
                {
                    return;
                }
                // Listeners run from a copy outside the lock, so they can register or remove
                // objects mid-broadcast; the change applies from the next event.
                list = new List<KeyValuePair<object, MethodInfo>>(list);
            }
            foreach (var entry in list)
            {
                try
                {
                    entry.Value.Invoke(entry.Key, new object[] { evt });
                }
                catch (TargetInvocationException e)
                {
                    // The listener's own exception is logged, and the remaining listeners still
                    // run.
                    UnityEngine.Debug.LogException(e.InnerException);
                }
            }
        }
    }
}
