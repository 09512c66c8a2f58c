// Stand-in for the game's server: the matchmaking hub's calls.
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
using ddNet.BaseLogic.MatchMaking;

namespace GameServer
{
    public class MatchMakingHub
    {
        private readonly ServerState state;

        public MatchMakingHub(ServerState state)
        {
            this.state = state;
        }

        /// <summary>The account's entry in the game's ranked queue (0 games when it is not queued).</summary>
        public MatchMakingRequestInfoSignal MatchMakingRequestInfo(Caller caller, StringSignal gamePrefix)
        {
            MatchMakingQueueRequest request;
            if (!state.Queue(gamePrefix.String).TryGetValue(caller.Account.Id, out request))
            {
                request = new MatchMakingQueueRequest { PlayerId = caller.Account.Id, GamePrefix = gamePrefix.String };
            }
            return new MatchMakingRequestInfoSignal { MatchMakingQueueRequest = request };
        }
    }
}
