using System;
using System.Collections.Generic;
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.Logic.ABV.Messages.Messages
{
    /// <summary>
    /// A player's move "Complete action place object" as the server forwards it, and as the game's record keeps it.
    /// </summary>
    public class RequestCompleteActionPlaceObjectMessage : ddNetMessageBase
    {
        public Guid GameId { get; set; }

        public Guid PlayerId { get; set; }

        /// <summary>
        /// Ids of the chosen fields or borders.
        /// </summary>
        public List<int> TargetObjectIds { get; set; }
    }
}
