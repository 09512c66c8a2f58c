namespace Assets._GarvoVoLibs.Net.SignalRHubs
{
    using System;
    using BestHTTP.SignalR.Hubs;
    using ddNet.BaseLogic.BaseModel;
    using ddNet.BaseLogic.ddNetMessaging.Signals;
    using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
    using ddNet.BaseLogic.ddNetMessaging.Signals.Games;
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

        /// <summary>One of the player's games as the server holds it.</summary>
        public Promise<TGameReply> Game(GameSignal signal)
        {
            return Execute<TGameReply, GameSignal>("Game", signal, Guid.NewGuid());
        }

        /// <summary>The player's running games and the ended games not archived yet.</summary>
        public Promise<TMyGamesReply> MyGames(EmptySignal signal)
        {
            return Execute<TMyGamesReply, EmptySignal>("MyGames", signal, Guid.NewGuid());
        }

        /// <summary>As MyGames, asked for the feed session the signal names.</summary>
        public Promise<TMyGamesReply> MyGamesStreamingWithoutSerialization(GuidSignal sessionId)
        {
            return Execute<TMyGamesReply, GuidSignal>("MyGamesStreamingWithoutSerialization", sessionId, Guid.NewGuid());
        }

        /// <summary>The chat thread of the game the signal names.</summary>
        public Promise<ChatThreadSignal> RequestChatThreadForGame(GuidSignal gameId)
        {
            return Execute<ChatThreadSignal, GuidSignal>("RequestChatThreadForGame", gameId, Guid.NewGuid());
        }

        /// <summary>Writes the player's message to the chat thread of the game the signal names.</summary>
        public Promise<EmptySignal> SendChatMessageToGame(GameChatMessageSignal signal)
        {
            return Execute<EmptySignal, GameChatMessageSignal>("SendChatMessageToGame", signal, Guid.NewGuid());
        }

        /// <summary>
        /// Claims the game the signal names: the opponent's turn time has run out, so the player
        /// wins. The server refuses while the time has not run out.
        /// </summary>
        public Promise<EmptySignal> EndGameBecauseOfDueTime(GuidSignal gameId)
        {
            return Execute<EmptySignal, GuidSignal>("EndGameBecauseOfDueTime", gameId, Guid.NewGuid());
        }

        /// <summary>Gives up the game the signal names: the opponent wins.</summary>
        public Promise<EmptySignal> Surrender(GuidSignal gameId)
        {
            return Execute<EmptySignal, GuidSignal>("Surrender", gameId, Guid.NewGuid());
        }

        /// <summary>
        /// The replay of the ended game the signal names, made from its recorded moves; the server
        /// refuses when the player has not kept it.
        /// </summary>
        public Promise<GameReplayData> Replay(GameSignal signal)
        {
            return Execute<GameReplayData, GameSignal>("Replay", signal, Guid.NewGuid());
        }

        /// <summary>Takes the ended game the signal names out of the player's lists.</summary>
        public Promise<EmptySignal> ArchiveGame(GuidSignal gameId)
        {
            return Execute<EmptySignal, GuidSignal>("ArchiveGame", gameId, Guid.NewGuid());
        }

        /// <summary>The settings (as JSON) of the games the ranked queue makes.</summary>
        public Promise<StringSignal> GetAdditionalGameDataAsJson(EmptySignal signal)
        {
            return Execute<StringSignal, EmptySignal>("GetAdditionalGameDataAsJson", signal, Guid.NewGuid());
        }

        /// <summary>The statistics of the account the signal names, in this game.</summary>
        public Promise<StatisticsReplySignal> Statistics(GuidSignal accountId)
        {
            return Execute<StatisticsReplySignal, GuidSignal>("Statistics", accountId, Guid.NewGuid());
        }

        /// <summary>The rank of the account the signal names, in this game.</summary>
        public Promise<RankingReplySignal> Ranking(GuidSignal accountId)
        {
            return Execute<RankingReplySignal, GuidSignal>("Ranking", accountId, Guid.NewGuid());
        }
    }
}
