using System;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.Logic.ABV.Messages.Messages
{
    /// <summary>
    /// A player's move "Place worker" as the server forwards it, and as the game's record keeps it.
    /// </summary>
    public class RequestPlaceWorkerMessage : ddNetMessageBase
    {
        public Guid GameId { get; set; }

        public Guid PlayerId { get; set; }

        /// <summary>
        /// The village field the worker goes to.
        /// </summary>
        public ActionFieldType TargetField { get; set; }
    }
}
