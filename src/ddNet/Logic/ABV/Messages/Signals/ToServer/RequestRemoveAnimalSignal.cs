using System;
using ddNet.Logic.ABV.Model;

namespace ddNet.Logic.ABV.Messages.Signals.ToServer
{
    /// <summary>
    /// The move "Remove animal" sent to the game hub; the server knows the player from the connection.
    /// </summary>
    public class RequestRemoveAnimalSignal
    {
        public Guid GameId { get; set; }

        public AnimalType AnimalType { get; set; }

        public int Amount { get; set; }

        public int TargetFarmField { get; set; }
    }
}
