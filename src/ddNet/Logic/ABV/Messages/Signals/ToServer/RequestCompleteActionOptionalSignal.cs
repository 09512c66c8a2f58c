using System;

namespace ddNet.Logic.ABV.Messages.Signals.ToServer
{
    /// <summary>
    /// The move "Complete action optional" sent to the game hub; the server knows the player from the connection.
    /// </summary>
    public class RequestCompleteActionOptionalSignal
    {
        public Guid GameId { get; set; }

        public bool Answer { get; set; }
    }
}
