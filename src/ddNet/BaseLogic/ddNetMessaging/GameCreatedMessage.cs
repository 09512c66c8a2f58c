using System;

namespace ddNet.BaseLogic.ddNetMessaging
{
    /// <summary>
    /// Feed message: the server made a game with the player (two queued players were paired).
    /// </summary>
    public class GameCreatedMessage
    {
        public Guid GameId { get; set; }
    }
}
