// Stand-in for the BestHTTP plug-in's HTTPManager: the one HttpClient every request goes through,
// and the hand-over of network results to the engine's frame loop. Network work runs on other
// threads; what it reports is queued and run from a script's Update, never on a worker thread,
// since the engine is single-threaded. While a request or call is outstanding, a frame waits up
// to one frame length of wall-clock time for it, so frames that wait for the network keep pace
// with the network instead of racing past it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using UnityEngine;

namespace BestHTTP
{
    public static class HTTPManager
    {
        private static readonly ConcurrentQueue<Action> completed = new ConcurrentQueue<Action>();
        private static readonly AutoResetEvent arrived = new AutoResetEvent(false);
        private static int outstanding;
        private static HTTPDispatcher dispatcher;

        /// <summary>Kept for the callers that set it; HttpClient checks certificates itself.</summary>
        public static bool UseAlternateSSLDefaultValue { get; set; }

        internal static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler
        {
            ConnectTimeout = TimeSpan.FromSeconds(20)
        })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };

        /// <summary>Things (connections) that want a call every frame.</summary>
        internal static readonly List<Action> FrameListeners = new List<Action>();

        /// <summary>
        /// Makes sure a live dispatcher runs the queued results (on the engine's thread). Results
        /// queued for a previous scene's dispatcher are dropped with it.
        /// </summary>
        internal static void EnsureDispatcher()
        {
            if (dispatcher != null)
            {
                return;
            }
            while (completed.TryDequeue(out _))
            {
            }
            Interlocked.Exchange(ref outstanding, 0);
            FrameListeners.Clear();
            var go = new GameObject("[BestHTTP]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            dispatcher = go.AddComponent<HTTPDispatcher>();
        }

        /// <summary>A request or call starts; frames wait for it (see the file's head).</summary>
        internal static void BeginOperation()
        {
            Interlocked.Increment(ref outstanding);
        }

        /// <summary>An operation begun with BeginOperation ends; its result runs on the next frame.</summary>
        internal static void EndOperation(Action onEngineThread)
        {
            completed.Enqueue(() =>
            {
                Interlocked.Decrement(ref outstanding);
                onEngineThread();
            });
            arrived.Set();
        }

        /// <summary>Queues something that happened on another thread to run on the next frame.</summary>
        internal static void Post(Action onEngineThread)
        {
            completed.Enqueue(onEngineThread);
            arrived.Set();
        }

        internal static void OnUpdate()
        {
            if (completed.IsEmpty && Volatile.Read(ref outstanding) > 0)
            {
                arrived.WaitOne(TimeSpan.FromSeconds(Time.unscaledDeltaTime));
            }
            var count = completed.Count;
            for (var i = 0; i < count && completed.TryDequeue(out var action); i++)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            foreach (var listener in FrameListeners.ToArray())
            {
                try
                {
                    listener();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    /// <summary>The scene object whose Update runs the network results.</summary>
    public class HTTPDispatcher : MonoBehaviour
    {
        private void Update()
        {
            HTTPManager.OnUpdate();
        }
    }
}
