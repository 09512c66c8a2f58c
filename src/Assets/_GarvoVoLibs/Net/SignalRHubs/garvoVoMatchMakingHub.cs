namespace Assets._GarvoVoLibs.Net.SignalRHubs
{
    using BestHTTP.SignalR.Hubs;
    using ddNet.BaseLogic.ddNetMessaging.Signals;
    using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
    using Promises;

    /// <summary>
    /// The server's matchmaking hub.
    /// </summary>
    public class garvoVoMatchMakingHub : Hub
    {
        public garvoVoMatchMakingHub() : base("garvoVoMatchMakingHub")
        {
        }

        /// <summary>The player's entry in the ranked queue of the game with this prefix.</summary>
        public Promise<MatchMakingRequestInfoSignal> MatchMakingRequestInfo(StringSignal gamePrefix)
        {
            return garvoVoSignalRHubRunner.Run<MatchMakingRequestInfoSignal>(this, "MatchMakingRequestInfo", gamePrefix);
        }
    }
}
