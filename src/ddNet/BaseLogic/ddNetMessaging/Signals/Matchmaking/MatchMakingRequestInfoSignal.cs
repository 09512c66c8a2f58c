using ddNet.BaseLogic.MatchMaking;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking
{
    /// <summary>
    /// The answer to MatchMakingRequestInfo: the player's place in the ranked queue of a game.
    /// </summary>
    public class MatchMakingRequestInfoSignal
    {
        public MatchMakingQueueRequest MatchMakingQueueRequest { get; set; }
    }
}
