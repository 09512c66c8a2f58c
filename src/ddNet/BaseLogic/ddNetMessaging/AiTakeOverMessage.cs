using System;

namespace ddNet.BaseLogic.ddNetMessaging
{
    /// <summary>
    /// Feed message: from now on the computer plays for the player PlayerId in the game.
    /// </summary>
    public class AiTakeOverMessage
    {
        public Guid GameId { get; set; }

        public Guid PlayerId { get; set; }
    }
}
