using System;

namespace ddNet.BaseLogic.MatchMaking
{
    /// <summary>
    /// A player's entry in the ranked queue of a game: how many games the player still waits for
    /// (0 = not in the queue).
    /// </summary>
    public class MatchMakingQueueRequest
    {
        public Guid PlayerId { get; set; }

        public string GamePrefix { get; set; }

        public int RequestedGamesCount { get; set; }
    }
}
