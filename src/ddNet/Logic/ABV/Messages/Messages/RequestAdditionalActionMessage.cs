using System;
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.Logic.ABV.Messages.Messages
{
    /// <summary>
    /// A player's move "Additional action" as the server forwards it, and as the game's record keeps it.
    /// </summary>
    public class RequestAdditionalActionMessage : ddNetMessageBase
    {
        public Guid GameId { get; set; }

        public Guid PlayerId { get; set; }

        /// <summary>
        /// The optional action, as GameLogicController.AdditionalAction takes it.
        /// </summary>
        public string ActionType { get; set; }
    }
}
