// Stand-in for Unity's UnityEngine.Events.UnityEventBase (headless engine stand-in): the runtime
// listener list. It is readonly, so a copy made by Instantiate starts with its own empty list, as
// Unity does for listeners added from code; the persistent calls are prefab data and are copied.
// Listeners whose target is a destroyed Object are skipped, as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        protected void AddDelegate(Delegate listener)
        {
            if (listener != null)
                listeners.Add(listener);
        }

        protected void RemoveDelegate(Delegate listener)
        {
            listeners.RemoveAll(d => d.Equals(listener));
        }

        public void RemoveAllListeners() { listeners.Clear(); }

        /// <summary>Calls the persistent calls, which Unity calls before the listeners added from code.</summary>
        protected void InvokePersistentCalls()
        {
            foreach (var call in m_PersistentCalls)
                call.Invoke();
        }

        /// <summary>The listeners to call now: a snapshot, so listeners added or removed during a call take effect next time.</summary>
        protected List<Delegate> CallsToInvoke()
        {
            var calls = new List<Delegate>(listeners.Count);
            foreach (var d in listeners)
            {
                var target = d.Target as Object;
                if (ReferenceEquals(target, null) || target != null)
                    calls.Add(d);
            }
            return calls;
        }
    }
}
