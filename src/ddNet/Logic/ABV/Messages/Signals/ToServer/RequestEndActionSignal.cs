using System;

namespace ddNet.Logic.ABV.Messages.Signals.ToServer
{
    /// <summary>
    /// The move "End action" sent to the game hub; the server knows the player from the connection.
    /// </summary>
    public class RequestEndActionSignal
    {
        public Guid GameId { get; set; }
    }
}
