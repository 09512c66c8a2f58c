// Stand-in for the BestHTTP plug-in's SignalR client connection, carried over
// Microsoft.AspNetCore.SignalR.Client. All hubs share one HubConnection to the server's
// "signalr" endpoint: a hub call is the endpoint's "Invoke" with the JSON of the call
// ({"H": hub, "M": method, "A": args, "I": index}, encoded by JsonEncoder) and answers the JSON
// of the result ({"I": index, "R": result} or {"I": index, "E": error}); a server call of a
// client hub method arrives as "Push" with {"H": hub, "M": method, "A": args}. Events, results
// and state changes happen on the engine's frame loop. A lost connection is Reconnecting: it is
// tried again every ReconnectDelay (frame time) until it is back or DisconnectTimeout has passed,
// then Closed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.SignalR.Authentication;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.JsonEncoders;
using BestHTTP.SignalR.Messages;
using BestHTTP.SignalR.Transports;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace BestHTTP.SignalR
{
    public delegate void OnConnectedDelegate(Connection connection);

    public delegate void OnClosedDelegate(Connection connection);

    public delegate void OnErrorDelegate(Connection connection, string error);

    public delegate void OnNonHubMessageDelegate(Connection connection, object data);

    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);

    public sealed class Connection
    {
        private HubConnection hubConnection;
        private long callIdx;
        private float lostAt;
        private float nextAttemptAt;
        private bool attempting;

        public Connection(Uri serverAddress, params Hub[] hubs)
        {
            Uri = serverAddress;
            Hubs = hubs;
            foreach (var hub in hubs)
            {
                hub.Connection = this;
            }
            State = ConnectionStates.Initial;
            ReconnectDelay = TimeSpan.FromSeconds(5);
            JsonEncoder = new JsonNetSREncoder();
        }

        public Uri Uri { get; private set; }

        public Hub[] Hubs { get; private set; }

        public ConnectionStates State { get; private set; }

        public NegotiationData NegotiationResult { get; private set; }

        public TransportBase Transport { get; private set; }

        public TimeSpan ReconnectDelay { get; set; }

        public IJsonEncoder JsonEncoder { get; set; }

        public IAuthenticationProvider AuthenticationProvider { get; set; }

        public OnPrepareRequestDelegate RequestPreparator { get; set; }

        public event OnConnectedDelegate OnConnected;

        public event OnClosedDelegate OnClosed;

        public event OnErrorDelegate OnError;

        public event OnConnectedDelegate OnReconnecting;

        public event OnConnectedDelegate OnReconnected;

        public event OnNonHubMessageDelegate OnNonHubMessage;

        /// <summary>Opens the connection (after authentication, when the provider asks for it).</summary>
        public void Open()
        {
            if (State != ConnectionStates.Initial && State != ConnectionStates.Closed)
            {
                return;
            }
            HTTPManager.EnsureDispatcher();
            if (!HTTPManager.FrameListeners.Contains(Tick))
            {
                HTTPManager.FrameListeners.Add(Tick);
            }
            if (AuthenticationProvider != null && AuthenticationProvider.IsPreAuthRequired)
            {
                State = ConnectionStates.Authenticating;
                AuthenticationProvider.OnAuthenticationSucceded += AuthenticationSucceded;
                AuthenticationProvider.OnAuthenticationFailed += AuthenticationFailed;
                AuthenticationProvider.StartAuthentication();
            }
            else
            {
                Connect(RequestTypes.Negotiate);
            }
        }

        /// <summary>Closes the connection; OnClosed follows unless it was not open.</summary>
        public void Close()
        {
            if (State == ConnectionStates.Closed || State == ConnectionStates.Initial)
            {
                State = ConnectionStates.Closed;
                return;
            }
            State = ConnectionStates.Closed;
            Drop();
            Raise(() => { if (OnClosed != null) OnClosed(this); });
        }

        private void AuthenticationSucceded(IAuthenticationProvider provider)
        {
            Unsubscribe(provider);
            if (State == ConnectionStates.Authenticating)
            {
                Connect(RequestTypes.Negotiate);
            }
        }

        private void AuthenticationFailed(IAuthenticationProvider provider, string reason)
        {
            Unsubscribe(provider);
            if (State == ConnectionStates.Authenticating)
            {
                Error("Authentication failed: " + reason);
            }
        }

        private void Unsubscribe(IAuthenticationProvider provider)
        {
            provider.OnAuthenticationSucceded -= AuthenticationSucceded;
            provider.OnAuthenticationFailed -= AuthenticationFailed;
        }

        /// <summary>Starts a HubConnection with the headers and timeout the hooks give its request.</summary>
        private void Connect(RequestTypes type)
        {
            if (type != RequestTypes.Reconnect)
            {
                State = ConnectionStates.Negotiating;
            }
            var request = new HTTPRequest(Uri, null);
            if (AuthenticationProvider != null)
            {
                // Hooks here are only ever told Negotiate or Reconnect. Of the request they
                // prepare, only the headers that have a value and the Timeout are used. The
                // request itself is never sent, so a change to its Uri or body has no effect,
                // unlike the plug-in, which sends the prepared request.
                AuthenticationProvider.PrepareRequest(request, type);
            }
            if (RequestPreparator != null)
            {
                RequestPreparator(this, request, type);
            }
            var headers = request.Headers.Where(h => h.Value != null).ToList();
            HubConnection connection;
            try
            {
                // Only WebSockets through an ASP.NET Core HubConnection is tried in this stub,
                // while the plug-in's classic SignalR client negotiates over HTTP and can fall
                // back to server-sent events or long polling.
                connection = new HubConnectionBuilder()
                    .WithUrl(Uri, HttpTransportType.WebSockets, options =>
                    {
                        options.SkipNegotiation = false;
                        foreach (var header in headers)
                        {
                            options.Headers[header.Key] = header.Value;
                        }
                    })
                    .Build();
            }
            catch (Exception e)
            {
                Error(e.Message);
                return;
            }
            hubConnection = connection;
            if (type != RequestTypes.Reconnect)
            {
                State = ConnectionStates.Connecting;
            }
            connection.On<string>("Push", json => HTTPManager.Post(() => Pushed(connection, json)));
            connection.Closed += error =>
            {
                HTTPManager.Post(() => Lost(connection, error));
                return Task.CompletedTask;
            };
            attempting = true;
            HTTPManager.BeginOperation();
            var timeout = new CancellationTokenSource(request.Timeout);
            connection.StartAsync(timeout.Token).ContinueWith(task =>
            {
                timeout.Dispose();
                HTTPManager.EndOperation(() => Started(connection, task));
            });
        }

        private void Started(HubConnection connection, Task task)
        {
            if (connection != hubConnection)
            {
                return;
            }
            attempting = false;
            if (task.IsFaulted || task.IsCanceled)
            {
                var reason = task.IsCanceled ? "Timed out" : task.Exception.GetBaseException().Message;
                if (State == ConnectionStates.Reconnecting)
                {
                    Drop();
                    return;
                }
                Error(reason);
                return;
            }
            NegotiationResult = new NegotiationData(connection.ConnectionId);
            // The transport is always reported as webSockets here, since no other transport is
            // ever tried.
            Transport = new TransportBase("webSockets");
            if (State == ConnectionStates.Reconnecting)
            {
                State = ConnectionStates.Connected;
                Raise(() => { if (OnReconnected != null) OnReconnected(this); });
            }
            else
            {
                State = ConnectionStates.Connected;
                Raise(() => { if (OnConnected != null) OnConnected(this); });
            }
        }

        /// <summary>The HubConnection closed: a lost connection is tried again, unless closed on purpose.</summary>
        private void Lost(HubConnection connection, Exception error)
        {
            if (connection != hubConnection || State != ConnectionStates.Connected)
            {
                return;
            }
            Drop();
            State = ConnectionStates.Reconnecting;
            lostAt = Time.unscaledTime;
            nextAttemptAt = lostAt + (float)ReconnectDelay.TotalSeconds;
            Raise(() => { if (OnReconnecting != null) OnReconnecting(this); });
        }

        /// <summary>Every frame: the reconnect attempts of a lost connection.</summary>
        private void Tick()
        {
            if (State != ConnectionStates.Reconnecting || attempting)
            {
                return;
            }
            var now = Time.unscaledTime;
            if (now - lostAt >= NegotiationResult.DisconnectTimeout.TotalSeconds)
            {
                Error("Reconnect failed: the server did not come back in time");
                return;
            }
            if (now >= nextAttemptAt)
            {
                nextAttemptAt = now + (float)ReconnectDelay.TotalSeconds;
                Connect(RequestTypes.Reconnect);
            }
        }

        private void Error(string error)
        {
            Raise(() => { if (OnError != null) OnError(this, error); });
            Close();
        }

        /// <summary>Lets go of the HubConnection; calls still waiting on it fail.</summary>
        private void Drop()
        {
            attempting = false;
            var connection = hubConnection;
            hubConnection = null;
            if (connection != null)
            {
                Task.Run(() => connection.DisposeAsync().AsTask());
            }
        }

        internal bool SendCall(Hub hub, string method, object[] args, OnMethodResultDelegate onResult, OnMethodFailedDelegate onResultError)
        {
            var connection = hubConnection;
            if (State != ConnectionStates.Connected || connection == null)
            {
                return false;
            }
            var message = new ClientMessage(hub, Interlocked.Increment(ref callIdx), onResult, onResultError);
            var json = JsonEncoder.Encode(new Dictionary<string, object>
            {
                { "H", hub.Name },
                { "M", method },
                { "A", args ?? new object[0] },
                { "I", message.CallIdx.ToString() }
            });
            HTTPManager.BeginOperation();
            connection.InvokeAsync<string>("Invoke", json).ContinueWith(task =>
                HTTPManager.EndOperation(() => Answered(message, task)));
            return true;
        }

        private void Answered(ClientMessage message, Task<string> task)
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                Failed(message, task.IsCanceled ? "Canceled" : task.Exception.GetBaseException().Message);
                return;
            }
            IDictionary<string, object> answer;
            try
            {
                answer = JsonEncoder.DecodeMessage(task.Result);
            }
            catch (Exception e)
            {
                Failed(message, "Unreadable answer: " + e.Message);
                return;
            }
            object error;
            if (answer.TryGetValue("E", out error) && error != null)
            {
                Failed(message, error.ToString());
                return;
            }
            object result;
            answer.TryGetValue("R", out result);
            if (message.ResultCallback != null)
            {
                message.ResultCallback(message.Hub, message, new ResultMessage { ReturnValue = result });
            }
        }

        private static void Failed(ClientMessage message, string error)
        {
            if (message.ResultErrorCallback != null)
            {
                message.ResultErrorCallback(message.Hub, message, new FailureMessage { ErrorMessage = error });
            }
        }

        private void Pushed(HubConnection connection, string json)
        {
            if (connection != hubConnection)
            {
                return;
            }
            IDictionary<string, object> data;
            try
            {
                data = JsonEncoder.DecodeMessage(json);
            }
            catch (Exception)
            {
                if (OnNonHubMessage != null) OnNonHubMessage(this, json);
                return;
            }
            object hubName, method, args;
            data.TryGetValue("H", out hubName);
            data.TryGetValue("M", out method);
            data.TryGetValue("A", out args);
            var hub = hubName == null ? null : Hubs.FirstOrDefault(h => string.Equals(h.Name, hubName.ToString(), StringComparison.OrdinalIgnoreCase));
            var call = new MethodCallMessage
            {
                Method = method == null ? null : method.ToString(),
                Arguments = args is JArray ? ((JArray)args).Cast<object>().ToArray() : new object[0]
            };
            if (hub == null || call.Method == null || !hub.OnMethod(call))
            {
                if (OnNonHubMessage != null) OnNonHubMessage(this, data);
            }
        }

        /// <summary>Runs an event handler; what it throws is logged, as the plug-in does.</summary>
        private static void Raise(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>What the server answered when the connection was made.</summary>
    public sealed class NegotiationData
    {
        internal NegotiationData(string connectionId)
        {
            ConnectionId = connectionId;
            // DisconnectTimeout is fixed at 30 seconds in this stub, while in the plug-in it is
            // read from the server's negotiate answer.
            DisconnectTimeout = TimeSpan.FromSeconds(30);
        }

        public string ConnectionId { get; private set; }

        /// <summary>How long a lost connection is tried again before it closes (SignalR's default).</summary>
        public TimeSpan DisconnectTimeout { get; private set; }
    }
}

namespace BestHTTP.SignalR.Transports
{
    /// <summary>The transport the connection runs over.</summary>
    public class TransportBase
    {
        internal TransportBase(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
