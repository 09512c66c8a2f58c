// Part of the Unity engine stand-in: the coroutine scheduler (stepped by the frame loop after
// Update, and at the end of the frame for WaitForEndOfFrame) and Invoke/InvokeRepeating.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
    /// <summary>Runs the coroutines of scripts, one step per frame or when their wait is over.</summary>
    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Clear() => running.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Add(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        static void Finish(Coroutine co)
        {
            co.finished = true;
            co.stack.Clear();
            running.Remove(co);
        }

        /// <summary>Runs the coroutine up to its next yield and records what it waits on.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.finished)
            {
                var top = co.stack[co.stack.Count - 1];
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LifeCycle.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.finished) return;
                if (!moved)
                {
                    co.stack.RemoveAt(co.stack.Count - 1);
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var current = top.Current;
                co.waitingOn = current;
                co.waitingEndOfFrame = false;
                co.resumeFrame = Time.frameCount + 1;
                switch (current)
                {
                    case WaitForSeconds ws:
                        co.resumeAt = Time.time + ws.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.waitingEndOfFrame = true;
                        return;
                    case CustomYieldInstruction cy:
                        if (cy is WaitForSecondsRealtime) { bool _ = cy.keepWaiting; }
                        return;
                    case IEnumerator inner:
                        co.stack.Add(inner);
                        continue;
                    default:
                        return;
                }
            }
        }

        static bool Due(Coroutine co, bool endOfFrame)
        {
            if (co.waitingEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (co.waitingOn)
            {
                case WaitForSeconds _:
                    return Time.frameCount >= co.resumeFrame && Time.time >= co.resumeAt - 1e-4f;
                case Coroutine other:
                    return other.finished;
                case CustomYieldInstruction cy:
                    if (Time.frameCount < co.resumeFrame) return false;
                    try
                    {
                        return !cy.keepWaiting;
                    }
                    catch (Exception e)
                    {
                        LifeCycle.LogException(e);
                        Finish(co);
                        return false;
                    }
                default:
                    return Time.frameCount >= co.resumeFrame;
            }
        }

        /// <summary>Steps every coroutine whose wait is over (the end-of-frame ones when endOfFrame).</summary>
        internal static void Step(bool endOfFrame)
        {
            foreach (var co in running.ToList())
            {
                if (co.finished) continue;
                var owner = co.owner;
                if (owner.destroyed || !owner.gameObjectField.activeInHierarchy) { Finish(co); continue; }
                if (Due(co, endOfFrame) && !co.finished) Advance(co);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in running.Where(c => c.owner == (object)owner && c.routine == routine).ToList()) Finish(co);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && running.Contains(routine)) Finish(routine);
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (var co in running.Where(c => c.owner == (object)owner && c.methodName == methodName).ToList()) Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in running.Where(c => c.owner == (object)owner).ToList()) Finish(co);
        }
    }

    /// <summary>Invoke and InvokeRepeating on the frame clock.</summary>
    internal static class Invokes
    {
        sealed class Entry
        {
            internal MonoBehaviour owner;
            internal string name;
            internal float at;
            internal float rate;
        }

        static readonly List<Entry> entries = new List<Entry>();

        internal static void Clear() => entries.Clear();

        internal static void Add(MonoBehaviour owner, string name, float time, float rate)
        {
            if (owner.destroyed) return;
            entries.Add(new Entry { owner = owner, name = name, at = Time.time + Math.Max(0f, time), rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string name)
        {
            entries.RemoveAll(e => e.owner == (object)owner && (name == null || e.name == name));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            return entries.Any(e => e.owner == (object)owner && (name == null || e.name == name));
        }

        /// <summary>Calls what is due; repeating ones are scheduled again.</summary>
        internal static void Run()
        {
            foreach (var e in entries.OrderBy(x => x.at).ToList())
            {
                if (!entries.Contains(e)) continue;
                if (e.owner.destroyed) { entries.Remove(e); continue; }
                if (e.at > Time.time + 1e-4f) continue;
                if (e.rate > 0f) e.at += e.rate;
                else entries.Remove(e);
                LifeCycle.CallByName(e.owner, e.name, null);
            }
        }
    }
}
