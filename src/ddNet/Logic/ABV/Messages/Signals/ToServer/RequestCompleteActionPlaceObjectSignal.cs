using System;
using System.Collections.Generic;

namespace ddNet.Logic.ABV.Messages.Signals.ToServer
{
    /// <summary>
    /// The move "Complete action place object" sent to the game hub; the server knows the player from the connection.
    /// </summary>
    public class RequestCompleteActionPlaceObjectSignal
    {
        public Guid GameId { get; set; }

        public List<int> TargetObjectIds { get; set; }
    }
}
