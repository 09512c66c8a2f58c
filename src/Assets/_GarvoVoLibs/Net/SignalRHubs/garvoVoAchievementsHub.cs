namespace Assets._GarvoVoLibs.Net.SignalRHubs
{
    using BestHTTP.SignalR.Hubs;

    /// <summary>
    /// The server's achievements hub.
    /// </summary>
    public class garvoVoAchievementsHub : Hub
    {
        public garvoVoAchievementsHub() : base("garvoVoAchievementsHub")
        {
        }
    }
}
