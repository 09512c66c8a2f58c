// Part of the Unity engine stand-in: the coroutine scheduler (stepped by the frame loop after
// Update).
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

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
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
                co.resumeFrame = Time.frameCount + 1;
                switch (current)
                {
                    case WaitForSeconds ws:
                        co.resumeAt = Time.time + ws.seconds;
                        return;
                    case IEnumerator inner:
                        co.stack.Add(inner);
                        continue;
                    // Every other value except a Coroutine is handled as null here: the routine
                    // resumes in a later frame's Step after Update. In Unity, WaitForEndOfFrame
                    // resumes at the end of the same frame and WaitForFixedUpdate after the next
                    // physics step; this stub keeps neither.
                    default:
                        return;
                }
            }
        }

        static bool Due(Coroutine co)
        {
            switch (co.waitingOn)
            {
                case WaitForSeconds _:
                    return Time.frameCount >= co.resumeFrame && Time.time >= co.resumeAt - 1e-4f;
                case Coroutine other:
                    return other.finished;
                default:
                    return Time.frameCount >= co.resumeFrame;
            }
        }

        /// <summary>Steps every coroutine whose wait is over.</summary>
        internal static void Step()
        {
            foreach (var co in running.ToList())
            {
                if (co.finished) continue;
                var owner = co.owner;
                if (owner.destroyed || !owner.gameObjectField.activeInHierarchy) { Finish(co); continue; }
                if (Due(co) && !co.finished) Advance(co);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && running.Contains(routine)) Finish(routine);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in running.Where(c => c.owner == (object)owner).ToList()) Finish(co);
        }
    }
}
