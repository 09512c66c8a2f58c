namespace Assets._GarvoVoLibs.Net.SignalRHubs
{
    using BestHTTP.SignalR.Hubs;

    /// <summary>
    /// The server's in-app-purchase hub.
    /// </summary>
    public class garvoVoIAPHub : Hub
    {
        public garvoVoIAPHub() : base("garvoVoIAPHub")
        {
        }
    }
}
