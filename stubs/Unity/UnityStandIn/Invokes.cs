// Stand-in for Unity's MonoBehaviour.Invoke and InvokeRepeating (headless engine stand-in).
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandIn
{
    /// <summary>
    /// Fires each due entry by name through LifeCycle from Engine.RunFrame, after Update. A
    /// repeating entry moves its time on by its rate and fires at most once a frame.
    /// </summary>
    internal static class Invokes
    {
        private class Entry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float time;
            internal float rate;
            internal bool cancelled;
        }

        private static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float delay, float rate)
        {
            entries.Add(new Entry { owner = owner, method = method, time = Time.time + delay, rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (var e in entries)
                if (ReferenceEquals(e.owner, owner) && (method == null || e.method == method))
                    e.cancelled = true;
            entries.RemoveAll(e => e.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return entries.Exists(e => !e.cancelled && ReferenceEquals(e.owner, owner) && (method == null || e.method == method));
        }

        internal static void Run()
        {
            foreach (var e in entries.ToArray())
            {
                if (e.cancelled || e.owner.destroyed)
                {
                    e.cancelled = true;
                    continue;
                }
                if (Time.time < e.time)
                    continue;
                if (e.rate >= 0f)
                    e.time += Mathf.Max(e.rate, 0.0001f);
                else
                    e.cancelled = true;
                LifeCycle.CallByName(e.owner, e.method, null);
            }
            entries.RemoveAll(e => e.cancelled);
        }
    }
}
