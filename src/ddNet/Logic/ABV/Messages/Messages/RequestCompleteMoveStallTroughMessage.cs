using System;
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.Logic.ABV.Messages.Messages
{
    /// <summary>
    /// A player's move "Complete move stall trough" as the server forwards it, and as the game's record keeps it.
    /// </summary>
    public class RequestCompleteMoveStallTroughMessage : ddNetMessageBase
    {
        public Guid GameId { get; set; }

        public Guid PlayerId { get; set; }

        public int FromId { get; set; }

        public int ToId { get; set; }

        public bool IsTrough { get; set; }
    }
}
