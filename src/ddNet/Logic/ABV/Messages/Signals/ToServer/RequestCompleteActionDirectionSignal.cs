using System;
using ddNet.Logic.ABV.Model;

namespace ddNet.Logic.ABV.Messages.Signals.ToServer
{
    /// <summary>
    /// The move "Complete action direction" sent to the game hub; the server knows the player from the connection.
    /// </summary>
    public class RequestCompleteActionDirectionSignal
    {
        public Guid GameId { get; set; }

        public BorderDirection BorderDirection { get; set; }
    }
}
