// Stand-in for Unity's coroutine scheduler (headless engine stand-in): yield null, WaitForSeconds,
// WaitForEndOfFrame, nested enumerators and CustomYieldInstruction, Coroutine and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandIn
{
    /// <summary>
    /// Keeps each started coroutine as a stack of enumerators. It runs at once up to its first
    /// wait, then is resumed from Engine.RunFrame, which calls Run twice a frame: once before
    /// LateUpdate for ordinary waits and once after it for WaitForEndOfFrame. Stopping only marks a
    /// coroutine done, and Run later drops the done ones.
    /// </summary>
    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null)
                return null;
            if (!Engine.IsLive(owner.gameObject))
            {
                UnityEngine.Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, name);
            Advance(c);
            if (!c.done)
                running.Add(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.owner == owner)
                routine.done = true;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in running)
                if (c.owner == owner && c.root == routine)
                    c.done = true;
        }

        internal static void Stop(MonoBehaviour owner, string name)
        {
            foreach (var c in running)
                if (c.owner == owner && c.methodName == name)
                    c.done = true;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in running)
                if (ReferenceEquals(c.owner, owner))
                    c.done = true;
        }

        internal static void StopAllOn(GameObject go)
        {
            foreach (var c in running)
                if (ReferenceEquals(c.owner.gameObject, go))
                    c.done = true;
        }

        internal static void Run(bool endOfFrame)
        {
            foreach (var c in running.ToArray())
            {
                if (c.done)
                    continue;
                if (c.owner.destroyed || !Engine.IsLive(c.owner.gameObject))
                {
                    c.done = true;
                    continue;
                }
                if (Ready(c, endOfFrame))
                    Advance(c);
            }
            running.RemoveAll(c => c.done);
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            var w = c.waitFor;
            if (w is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame)
                return false;
            var seconds = w as WaitForSeconds;
            if (seconds != null)
                return Time.time >= c.resumeAt && Time.frameCount > c.yieldFrame;
            var other = w as Coroutine;
            if (other != null)
                return other.done;
            var op = w as AsyncOperation;
            if (op != null)
                return op.isDone;
            // Any other yielded value, WaitForFixedUpdate included, resumes in the next frame's
            // pass after Update; Unity resumes WaitForFixedUpdate after FixedUpdate instead.
            return Time.frameCount > c.yieldFrame;
        }

        private static void Advance(Coroutine c)
        {
            while (true)
            {
                var top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (c.done)
                    return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                        return;
                    }
                    continue;
                }
                var current = top.Current;
                var nested = current as IEnumerator;
                if (nested != null)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitFor = current;
                c.yieldFrame = Time.frameCount;
                var seconds = current as WaitForSeconds;
                if (seconds != null)
                    c.resumeAt = Time.time + seconds.seconds;
                return;
            }
        }
    }
}
