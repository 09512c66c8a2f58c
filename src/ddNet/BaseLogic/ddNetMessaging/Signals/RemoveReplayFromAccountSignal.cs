using System;

namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    /// <summary>
    /// The player does not keep the replay of the game (of the game with this prefix).
    /// </summary>
    public class RemoveReplayFromAccountSignal
    {
        public RemoveReplayFromAccountSignal()
        {
        }

        public RemoveReplayFromAccountSignal(string gamePrefix, Guid gameId)
        {
            GamePrefix = gamePrefix;
            GameId = gameId;
        }

        public string GamePrefix { get; set; }

        public Guid GameId { get; set; }
    }
}
