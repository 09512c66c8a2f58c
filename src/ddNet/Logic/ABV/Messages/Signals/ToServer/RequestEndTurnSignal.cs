using System;

namespace ddNet.Logic.ABV.Messages.Signals.ToServer
{
    /// <summary>
    /// The move "End turn" sent to the game hub; the server knows the player from the connection.
    /// </summary>
    public class RequestEndTurnSignal
    {
        public Guid GameId { get; set; }
    }
}
