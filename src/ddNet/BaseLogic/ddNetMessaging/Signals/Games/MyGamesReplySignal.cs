using System;
using System.Collections.Generic;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Games
{
    /// <summary>
    /// The game hub's answer carrying the player's games of type G.
    /// </summary>
    public class MyGamesReplySignal<G>
    {
        /// <summary>The player's running games.</summary>
        public List<G> Games { get; set; }

        /// <summary>The player's ended games the player has not archived yet.</summary>
        public List<G> UnarchivedEndedGames { get; set; }

        /// <summary>The server's clock when it answered (UTC); turn due times are read against it.</summary>
        public DateTime ServerTime { get; set; }

        /// <summary>The player's account id.</summary>
        public Guid UserId { get; set; }
    }
}
