using System;

namespace ddNet.Logic.ABV.Messages.Signals.ToServer
{
    /// <summary>
    /// The move "Complete action done" sent to the game hub; the server knows the player from the connection.
    /// </summary>
    public class RequestCompleteActionDoneSignal
    {
        public Guid GameId { get; set; }
    }
}
