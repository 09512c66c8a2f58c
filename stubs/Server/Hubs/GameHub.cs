// Stand-in for the game's server: a game hub's calls ("garvoVoGameABVHub" for the prefix "abv").
// Each ends with the client's request id (see HubMethods).
using System;
using System.Linq;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
using ddNet.BaseLogic.MatchMaking;

namespace GameServer
{
    public partial class GameHub
    {
        private readonly ServerState state;
        private readonly Feed feed;
        private readonly string gamePrefix;

        public GameHub(ServerState state, Feed feed, string gamePrefix)
        {
            this.state = state;
            this.feed = feed;
            this.gamePrefix = gamePrefix;
        }

        /// <summary>How many of the account's running games wait for its move.</summary>
        public IntegerSignal MyRunningGamesWithMyTurnCount(Caller caller, EmptySignal signal, Guid requestId)
        {
            var id = caller.Account.Id;
            return new IntegerSignal
            {
                Integer = state.Games.Values.Count(g => g.Players.ContainsKey(id) && !g.MetaGameInfos.GameEnded && g.CurrentPlayer == id)
            };
        }

        public EmptySignal CancelMatchMaking(Caller caller, CancelMatchMakingSignal signal, Guid requestId)
        {
            state.Queue(signal.GamePrefix).Remove(caller.Account.Id);
            return new EmptySignal();
        }

        /// <summary>Queues the account for ranked games of this hub's game.</summary>
        public EmptySignal JoinQueue(Caller caller, JoinQueueSignal signal, Guid requestId)
        {
            state.Queue(gamePrefix)[caller.Account.Id] = new MatchMakingQueueRequest
            {
                PlayerId = caller.Account.Id,
                GamePrefix = gamePrefix,
                RequestedGamesCount = signal.GameRequestCount
            };
            PairQueued(caller.Account);
            return new EmptySignal();
        }
    }
}
