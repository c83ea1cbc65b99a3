// Stand-in helper (not a Unity API): runs MonoBehaviour coroutines for the loop (null, WaitForSeconds, WaitForEndOfFrame, nested, Coroutine, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn
{
    /// <summary>
    /// Runs coroutines for the frame loop: Start steps each one to its first yield, yielded
    /// IEnumerators nest on a per-coroutine stack, and Run resumes those whose wait is over.
    /// </summary>
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine, methodName = methodName };
            c.stack.Add(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        /// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
        static void Advance(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            while (!c.done)
            {
                IEnumerator top = c.stack[c.stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.RemoveAt(c.stack.Count - 1);
                    if (c.stack.Count > 0) continue;
                    Finish(c);
                    foreach (Coroutine p in running.ToArray()) if (p.wait == c && !p.done) Advance(p);   // yield return StartCoroutine(...) goes on at once
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Add(nested); continue; }
                c.wait = y;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.resumeAt;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                // Any other yield, WaitForFixedUpdate included, resumes after the next Update
                // here, unlike Unity, which resumes WaitForFixedUpdate after the fixed step.
                default: return true;
            }
        }

        /// <summary>Resumes the coroutines whose wait is over: the ordinary ones after Update, or the WaitForEndOfFrame ones.</summary>
        internal static void Run(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done || (c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (!endOfFrame && c.lastFrame == Time.frameCount) continue;
                if (Ready(c)) Advance(c);
            }
        }

        static void Finish(Coroutine c) { c.done = true; running.Remove(c); }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in running.ToArray()) if (ReferenceEquals(c.owner, owner) && match(c)) Finish(c);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            if (running.Count > 0) Stop(owner, c => true);
        }
    }
}
