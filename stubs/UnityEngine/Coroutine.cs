// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction, WaitForSeconds.
// They are waited on by the frame loop (StandIn/Coroutines.cs), never by wall-clock sleeps.
using System.Collections;

namespace UnityEngine
{
    /// <summary>Base of the instructions a coroutine can yield.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine; yielding it waits until it has finished.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly System.Collections.Generic.List<IEnumerator> stack = new System.Collections.Generic.List<IEnumerator>();
        internal bool finished;
        /// <summary>What the coroutine waits on: null (next frame), a time, a Coroutine, ...</summary>
        internal object waitingOn;
        internal float resumeAt;
        internal int resumeFrame;

        internal Coroutine()
        {
        }
    }

    /// <summary>Waits the given seconds of game (scaled) time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
