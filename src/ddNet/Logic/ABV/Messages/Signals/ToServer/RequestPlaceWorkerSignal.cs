using System;
using ddNet.Logic.ABV.Model;

namespace ddNet.Logic.ABV.Messages.Signals.ToServer
{
    /// <summary>
    /// The move "Place worker" sent to the game hub; the server knows the player from the connection.
    /// </summary>
    public class RequestPlaceWorkerSignal
    {
        public Guid GameId { get; set; }

        public ActionFieldType ActionFieldType { get; set; }
    }
}
