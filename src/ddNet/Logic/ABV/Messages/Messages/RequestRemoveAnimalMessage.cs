using System;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.Logic.ABV.Messages.Messages
{
    /// <summary>
    /// A player's move "Remove animal" as the server forwards it, and as the game's record keeps it.
    /// </summary>
    public class RequestRemoveAnimalMessage : ddNetMessageBase
    {
        public Guid GameId { get; set; }

        public Guid PlayerId { get; set; }

        public AnimalType AnimalType { get; set; }

        /// <summary>
        /// The id of the field.
        /// </summary>
        public int TargetFarmField { get; set; }

        public int Amount { get; set; }
    }
}
