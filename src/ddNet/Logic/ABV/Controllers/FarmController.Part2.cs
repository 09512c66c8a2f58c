using System.Collections.Generic;
using ddNet.Logic.ABV.Model;

namespace ddNet.Logic.ABV.Controllers
{
    public partial class FarmController
    {
        /// <summary>
        /// A free field next to a building that gives its free neighbours room (the building
        /// table's AnimalCapacityToFreeNeighbours) gets that room for any kind.
        /// </summary>
        static partial void AddEffectCapacities(Farm farm, Game game, FarmField field, Dictionary<AnimalType, int> specific, ref int any)
        {
            any += BuildingController.NeighbourCapacity(game, farm, field);
        }
    }
}
