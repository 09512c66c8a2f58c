using System.Collections.Generic;
using ddNet.Logic.ABV.Model;

namespace ddNet.Logic.ABV.Controllers
{
    /// <summary>
    /// Rules about a player's own goods.
    /// </summary>
    public partial class PlayerController
    {
        /// <summary>
        /// The animals the player owns but has not placed on a field, only the kinds with any.
        /// </summary>
        public static Dictionary<AnimalType, int> GetUnplacedAnimals(Player player)
        {
            var unplaced = new Dictionary<AnimalType, int>();
            foreach (var kv in player.Farm.RessourcePool.Animals)
            {
                int placed;
                player.Farm.PlacedAnimals.TryGetValue(kv.Key, out placed);
                if (kv.Value - placed > 0)
                {
                    unplaced[kv.Key] = kv.Value - placed;
                }
            }
            return unplaced;
        }
    }
}
