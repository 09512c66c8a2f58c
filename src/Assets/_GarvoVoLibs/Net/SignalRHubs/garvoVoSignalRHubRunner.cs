/*
 * Keeps every hub call in one shared pending list until it is answered or gives up. Run builds a
 * call and sends it, and Send starts a numbered attempt with its deadline. Update must be called
 * each frame for any time-out or resend to happen: it expires waiting attempts and resends calls
 * whose wait is over. Failed then either schedules a retry or rejects. Only the attempt that is
 * current and still pending can settle a call, so late answers are dropped.
 */
namespace Assets._GarvoVoLibs.Net.SignalRHubs
{
    using System;
    using System.Collections.Generic;
    using Db = global::_GarvoVoLibs.Db;
    using BestHTTP.SignalR.Hubs;
    using Newtonsoft.Json.Linq;
    using Promises;
    using UnityEngine;

    /// <summary>
    /// Runs the hubs' calls to the server. A call that fails, or has no answer within SRManager's
    /// HubCallTimeout seconds, is made again after HubCallRetryWaitTime seconds, up to
    /// HubCallRetries times; then its promise is rejected. A game move is sent with the same
    /// request id each time, so the server applies it once. Times are the frame clock's.
    /// </summary>
    public static class garvoVoSignalRHubRunner
    {
        /// <summary>
        /// One call's state. Attempt numbers the sends, so callbacks from an earlier send are
        /// recognised and ignored.
        /// </summary>
        private class PendingCall
        {
            public Hub Hub;
            public string Method;
            public object[] Args;
            public Action<JToken> Resolve;
            public Action<string> Reject;
            public int RetriesLeft;
            public int Attempt;
            /// <summary>
            /// True while a send awaits its answer; false while the call waits for RetryAt.
            /// </summary>
            public bool Waiting;
            /// <summary>
            /// Zero means the attempt never times out.
            /// </summary>
            public float Deadline;
            public float RetryAt;
        }

        private static readonly List<PendingCall> pending = new List<PendingCall>();

        /// <summary>Calls the hub's server method; the answer is read as TReply.</summary>
        public static Promise<TReply> Run<TReply>(Hub hub, string method, params object[] args)
        {
            var def = new Deferred<TReply>();
            var call = new PendingCall
            {
                Hub = hub,
                Method = method,
                Args = args,
                RetriesLeft = Math.Max(0, Settings(s => s.HubCallRetries)),
                Resolve = token =>
                {
                    TReply reply;
                    try
                    {
                        // A missing answer or JSON null resolves with default(TReply), for example
                        // null for a class reply.
                        reply = token == null || token.Type == JTokenType.Null
                            ? default(TReply)
                            : (TReply)JsonHelper.Deserialize(token, typeof(TReply));
                    }
                    catch (Exception e)
                    {
                        Db.LogException("garvoVoSignalRHubRunner: unreadable answer to " + hub.Name + "." + method, e);
                        // An unreadable answer rejects at once and is not retried, because the
                        // call has already left pending.
                        def.Reject();
                        return;
                    }
                    Db.LogSignalFromServer(hub.Name + "." + method + ": " + token);
                    def.Resolve(reply);
                },
                Reject = error =>
                {
                    Db.LogWarning("garvoVoSignalRHubRunner: " + hub.Name + "." + method + " failed: " + error);
                    def.Reject();
                }
            };
            // Added before sending, because Failed ignores a call that is not pending, so an
            // immediate send failure would otherwise be lost.
            pending.Add(call);
            Send(call);
            return def.Promise();
        }

        /// <summary>Every frame: the time-outs and the retries.</summary>
        public static void Update()
        {
            var now = Time.unscaledTime;
            // Iterates a copy because Failed can remove calls from pending during the loop.
            foreach (var call in pending.ToArray())
            {
                if (call.Waiting)
                {
                    // A Deadline of 0 (HubCallTimeout not above 0) disables the time-out.
                    if (call.Deadline > 0f && now >= call.Deadline)
                    {
                        Failed(call, call.Attempt, "no answer in time");
                    }
                }
                else if (now >= call.RetryAt)
                {
                    Send(call);
                }
            }
        }

        /// <summary>The connection is gone: every call still running fails.</summary>
        public static void ForceCloseConnection()
        {
            // Cleared before rejecting, so answers or errors still arriving for these calls find
            // them gone and are ignored.
            var calls = pending.ToArray();
            pending.Clear();
            foreach (var call in calls)
            {
                call.Reject("connection closed");
            }
        }

        private static void Send(PendingCall call)
        {
            // Captured for each send. For example, after a time-out and a resend Attempt is 2, so
            // an answer to attempt 1 no longer matches.
            var attempt = ++call.Attempt;
            call.Waiting = true;
            var timeout = Settings(s => s.HubCallTimeout);
            call.Deadline = timeout > 0 ? Time.unscaledTime + timeout : 0f;
            Db.LogSignalToServer(call.Hub.Name + "." + call.Method);
            var sent = call.Hub.Call(call.Method,
                (hub, message, result) =>
                {
                    // Remove succeeds only once, so a call resolves at most once, and never after
                    // ForceCloseConnection or a final failure.
                    if (call.Attempt == attempt && pending.Remove(call))
                    {
                        // A return value that is not already a JToken is converted; a null one
                        // passes null to Resolve.
                        call.Resolve(result.ReturnValue as JToken ?? (result.ReturnValue == null ? null : JToken.FromObject(result.ReturnValue)));
                    }
                },
                (hub, message, error) => Failed(call, attempt, error.ErrorMessage),
                call.Args);
            if (!sent)
            {
                // Call returned false, so nothing was sent; this is handled like any failed
                // attempt.
                Failed(call, attempt, "not connected");
            }
        }

        private static void Failed(PendingCall call, int attempt, string error)
        {
            // Ignores stale attempts, and a second failure of the same attempt (such as an error
            // after its time-out), since Waiting is already false.
            if (call.Attempt != attempt || !call.Waiting || !pending.Contains(call))
            {
                return;
            }
            call.Waiting = false;
            // With HubCallRetries at 2, a call is sent at most three times before it is rejected.
            if (call.RetriesLeft > 0)
            {
                call.RetriesLeft--;
                // A negative wait counts as 0, so the resend happens on the next Update.
                call.RetryAt = Time.unscaledTime + Math.Max(0, Settings(s => s.HubCallRetryWaitTime));
                return;
            }
            pending.Remove(call);
            call.Reject(error);
        }

        private static int Settings(Func<SRManager, int> setting)
        {
            var manager = SRManager.Instance;
            // Without an SRManager every setting is 0, which means no retries and no time-out.
            return manager == null ? 0 : setting(manager);
        }
    }
}
