using System;

namespace ddNet.Logic.ABV.Messages.Signals.ToServer
{
    /// <summary>
    /// The move "Complete move stall trough" sent to the game hub; the server knows the player from the connection.
    /// </summary>
    public class RequestCompleteMoveStallTroughSignal
    {
        public Guid GameId { get; set; }

        public int FromId { get; set; }

        public int ToId { get; set; }

        public bool IsThrough { get; set; }
    }
}
