using System;
using System.Collections.Generic;
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// What a finished game is replayed from: its players in seat order, its settings and the
    /// moves in the order they were made.
    /// </summary>
    public class GameReplayData
    {
        public Guid GameId { get; set; }

        /// <summary>The players' ids in seat order.</summary>
        public List<Guid> PlayerOrder { get; set; }

        public Dictionary<Guid, GameReplayPlayer> PlayerDict { get; set; }

        /// <summary>The new-game settings the game was made with.</summary>
        public IAdditionalGameData AdditionalGameData { get; set; }

        /// <summary>The moves, first to last.</summary>
        public List<ddNetMessageBase> Moves { get; set; }
    }

    /// <summary>A player of a replayed game as the replay shows it.</summary>
    public class GameReplayPlayer
    {
        public string Name { get; set; }

        public string ProfilePic { get; set; }
    }
}
