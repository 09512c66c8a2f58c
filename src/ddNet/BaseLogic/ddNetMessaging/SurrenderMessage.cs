using System;

namespace ddNet.BaseLogic.ddNetMessaging
{
    /// <summary>
    /// Feed message: the opponent PlayerId gave the game up.
    /// </summary>
    public class SurrenderMessage
    {
        public Guid GameId { get; set; }

        public Guid PlayerId { get; set; }
    }
}
