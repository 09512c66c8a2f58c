using System;
using ddNet.Logic.ABV.Model;

namespace ddNet.Logic.ABV.Messages.Signals.ToServer
{
    /// <summary>
    /// The move "Complete action choose building" sent to the game hub; the server knows the player from the connection.
    /// </summary>
    public class RequestCompleteActionChooseBuildingSignal
    {
        public Guid GameId { get; set; }

        public BuildingType TargetBuildingType { get; set; }
    }
}
