using System;

namespace ddNet.Logic.ABV.Messages.Signals.ToServer
{
    /// <summary>
    /// The move "Additional action" sent to the game hub; the server knows the player from the connection.
    /// </summary>
    public class RequestAdditionalActionSignal
    {
        public Guid GameId { get; set; }

        public string ActionType { get; set; }
    }
}
