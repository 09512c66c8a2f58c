using System;

namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// The game's type, its turn clock and how it ended.
    /// </summary>
    public class MetaGameInfos
    {
        public GameType GameType { get; set; }

        public TimeSpan TimeForTurn { get; set; }

        public DateTime NextTurnDueTime { get; set; }

        public bool GameEnded { get; set; }

        /// <summary>
        /// Guid.Empty while the game runs, and after a draw.
        /// </summary>
        public Guid WinnerId { get; set; }
    }
}
