// Stand-in for the BestHTTP plug-in's SignalR client: the connection states and the kinds of
// request the connection makes (what IAuthenticationProvider.PrepareRequest is told).
namespace BestHTTP.SignalR
{
    public enum ConnectionStates
    {
        Initial,
        Authenticating,
        Negotiating,
        Connecting,
        Connected,
        Reconnecting,
        Closed
    }

    public enum RequestTypes
    {
        Negotiate,
        Reconnect
    }
}
