// Stand-in for the BestHTTP plug-in's SignalR client: a hub, by name, on a connection. Call
// invokes a server method of the hub; On registers what a server call of a client method does.
// Results and server calls run on the engine's frame loop.
using System;
using System.Collections.Generic;
using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Hubs
{
    public delegate void OnMethodResultDelegate(Hub hub, ClientMessage originalMessage, ResultMessage result);

    public delegate void OnMethodFailedDelegate(Hub hub, ClientMessage originalMessage, FailureMessage error);

    public delegate void OnMethodCallCallbackDelegate(Hub hub, MethodCallMessage methodCall);

    public class Hub
    {
        private readonly Dictionary<string, OnMethodCallCallbackDelegate> methods =
            new Dictionary<string, OnMethodCallCallbackDelegate>(StringComparer.OrdinalIgnoreCase);

        public Hub(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>The connection the hub belongs to (set when the connection is made).</summary>
        internal Connection Connection { get; set; }

        /// <summary>
        /// Calls the server method; false (and no callback) when the connection is not open.
        /// </summary>
        public bool Call(string method, OnMethodResultDelegate onResult, OnMethodFailedDelegate onResultError, params object[] args)
        {
            if (Connection == null)
            {
                return false;
            }
            return Connection.SendCall(this, method, args, onResult, onResultError);
        }

        public void On(string method, OnMethodCallCallbackDelegate callback)
        {
            methods[method] = callback;
        }

        /// <summary>A server call of a client method of this hub; false when none is registered.</summary>
        internal bool OnMethod(MethodCallMessage call)
        {
            OnMethodCallCallbackDelegate callback;
            if (!methods.TryGetValue(call.Method, out callback))
            {
                return false;
            }
            callback(this, call);
            return true;
        }
    }
}
