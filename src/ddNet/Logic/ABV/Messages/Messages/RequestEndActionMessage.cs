using System;
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.Logic.ABV.Messages.Messages
{
    /// <summary>
    /// A player's move "End action" as the server forwards it, and as the game's record keeps it.
    /// </summary>
    public class RequestEndActionMessage : ddNetMessageBase
    {
        public Guid GameId { get; set; }

        public Guid PlayerId { get; set; }
    }
}
