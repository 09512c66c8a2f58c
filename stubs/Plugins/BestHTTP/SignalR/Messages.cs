// Stand-in for the BestHTTP plug-in's SignalR client: the messages a hub call and a server call
// to a hub carry.
namespace BestHTTP.SignalR.Messages
{
    using BestHTTP.SignalR.Hubs;

    /// <summary>A call of a server hub method made by this client.</summary>
    public sealed class ClientMessage
    {
        internal ClientMessage(Hub hub, long callIdx,
            OnMethodResultDelegate resultCallback, OnMethodFailedDelegate resultErrorCallback)
        {
            Hub = hub;
            CallIdx = callIdx;
            ResultCallback = resultCallback;
            ResultErrorCallback = resultErrorCallback;
        }

        public Hub Hub { get; private set; }

        public long CallIdx { get; private set; }

        internal OnMethodResultDelegate ResultCallback { get; private set; }

        internal OnMethodFailedDelegate ResultErrorCallback { get; private set; }
    }

    /// <summary>The server's answer to a hub call (decoded by the connection's JsonEncoder).</summary>
    public sealed class ResultMessage
    {
        public object ReturnValue { get; internal set; }
    }

    /// <summary>A failed hub call: the server's error, or why the call did not reach it.</summary>
    public sealed class FailureMessage
    {
        public string ErrorMessage { get; internal set; }
    }

    /// <summary>A call of a client hub method made by the server.</summary>
    public sealed class MethodCallMessage
    {
        public string Method { get; internal set; }

        public object[] Arguments { get; internal set; }
    }
}
