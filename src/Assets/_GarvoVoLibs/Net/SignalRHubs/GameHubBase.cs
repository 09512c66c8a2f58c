namespace Assets._GarvoVoLibs.Net.SignalRHubs
{
    using System;
    using BestHTTP.SignalR.Hubs;
    using ddNet.BaseLogic.ddNetMessaging.Signals;
    using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
    using Promises;

    /// <summary>
    /// The hub of one game on the server: its moves and the calls every game has (the ranked
    /// queue, the games waiting for the player). TGameReply and TMyGamesReply are the game's
    /// answers carrying one game and the player's games.
    /// </summary>
    public abstract class GameHubBase<TGameReply, TMyGamesReply> : Hub, IGameHubBase
    {
        protected GameHubBase(string name) : base(name)
        {
        }

        /// <summary>
        /// Calls the server method with the signal; requestId names the call, so that the server
        /// applies a call that is sent again only once.
        /// </summary>
        public Promise<TReply> Execute<TReply, TSignal>(string method, TSignal signal, Guid requestId)
        {
            return garvoVoSignalRHubRunner.Run<TReply>(this, method, signal, requestId);
        }

        /// <summary>How many of the player's running games wait for the player's move.</summary>
        public Promise<IntegerSignal> MyRunningGamesWithMyTurnCount(EmptySignal signal)
        {
            return Execute<IntegerSignal, EmptySignal>("MyRunningGamesWithMyTurnCount", signal, Guid.NewGuid());
        }

        /// <summary>Leaves the ranked queue.</summary>
        public Promise<EmptySignal> CancelMatchMaking(CancelMatchMakingSignal signal)
        {
            return Execute<EmptySignal, CancelMatchMakingSignal>("CancelMatchMaking", signal, Guid.NewGuid());
        }

        /// <summary>Joins the ranked queue for the game count the signal asks for.</summary>
        public Promise<EmptySignal> JoinQueue(JoinQueueSignal signal)
        {
            return Execute<EmptySignal, JoinQueueSignal>("JoinQueue", signal, Guid.NewGuid());
        }
    }
}
