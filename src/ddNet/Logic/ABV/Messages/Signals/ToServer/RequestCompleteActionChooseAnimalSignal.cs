using System;
using ddNet.Logic.ABV.Model;

namespace ddNet.Logic.ABV.Messages.Signals.ToServer
{
    /// <summary>
    /// The move "Complete action choose animal" sent to the game hub; the server knows the player from the connection.
    /// </summary>
    public class RequestCompleteActionChooseAnimalSignal
    {
        public Guid GameId { get; set; }

        public AnimalType TargetAnimalType { get; set; }
    }
}
