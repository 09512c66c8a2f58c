using System;

namespace ddNet.BaseLogic.ddNetMessaging
{
    /// <summary>
    /// Feed message: the opponent claimed the game because the player's turn time ran out.
    /// Winner is the seat that won: 0 player one, 1 player two.
    /// </summary>
    public class EndGameBecauseOfDueTimeMessage
    {
        public Guid GameId { get; set; }

        public int Winner { get; set; }
    }
}
