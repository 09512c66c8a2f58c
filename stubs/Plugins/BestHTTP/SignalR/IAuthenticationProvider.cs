// Stand-in for the BestHTTP plug-in's SignalR client: the authentication hook of a connection.
namespace BestHTTP.SignalR.Authentication
{
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);

    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);

    public interface IAuthenticationProvider
    {
        /// <summary>True when StartAuthentication must succeed before the connection is made.</summary>
        bool IsPreAuthRequired { get; }

        event OnAuthenticationSuccededDelegate OnAuthenticationSucceded;

        event OnAuthenticationFailedDelegate OnAuthenticationFailed;

        void StartAuthentication();

        /// <summary>Adds what the server needs (e.g. headers) to each request of the connection.</summary>
        void PrepareRequest(HTTPRequest request, RequestTypes type);
    }
}
