using System;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.Logic.ABV.Messages.Messages
{
    /// <summary>
    /// A player's move "Complete action direction" as the server forwards it, and as the game's record keeps it.
    /// </summary>
    public class RequestCompleteActionDirectionMessage : ddNetMessageBase
    {
        public Guid GameId { get; set; }

        public Guid PlayerId { get; set; }

        public BorderDirection BorderDirection { get; set; }
    }
}
