using System;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Games
{
    /// <summary>
    /// Asks the game hub for one game.
    /// </summary>
    public class GameSignal
    {
        public Guid GameId { get; set; }
    }
}
