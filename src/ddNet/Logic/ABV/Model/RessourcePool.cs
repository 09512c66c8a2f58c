using System.Collections.Generic;
using System.Linq;

namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// A heap of goods: on a village field (what a worker there takes), in a farm (what a player
    /// owns), or in flight between them. A new pool holds every resource (wood, stone, reed) and
    /// every animal (sheep, pig, cow, horse) at 0, and no borders.
    /// </summary>
    public partial class RessourcePool
    {
        public Dictionary<RessourceType, int> Ressources { get; set; }

        public Dictionary<AnimalType, int> Animals { get; set; }

        /// <summary>
        /// Fences not yet placed.
        /// </summary>
        public int Borders { get; set; }

        public RessourcePool()
        {
            Ressources = new Dictionary<RessourceType, int>
            {
                { RessourceType.Wood, 0 },
                { RessourceType.Stone, 0 },
                { RessourceType.Reed, 0 }
            };
            Animals = new Dictionary<AnimalType, int>
            {
                { AnimalType.Sheep, 0 },
                { AnimalType.Pig, 0 },
                { AnimalType.Cow, 0 },
                { AnimalType.Horse, 0 }
            };
        }

        public Dictionary<RessourceType, int> GetNonZeroRessources()
        {
            return Ressources.Where(kv => kv.Value != 0).ToDictionary(kv => kv.Key, kv => kv.Value);
        }

        public Dictionary<AnimalType, int> GetNonZeroAnimals()
        {
            return Animals.Where(kv => kv.Value != 0).ToDictionary(kv => kv.Key, kv => kv.Value);
        }

        /// <summary>
        /// True when the pool holds nothing at all.
        /// </summary>
        internal bool IsEmpty()
        {
            return Borders == 0 && Ressources.Values.All(v => v == 0) && Animals.Values.All(v => v == 0);
        }

        /// <summary>
        /// Adds every count of other to this pool.
        /// </summary>
        internal void Add(RessourcePool other)
        {
            foreach (var kv in other.Ressources)
            {
                Ressources[kv.Key] = (Ressources.TryGetValue(kv.Key, out var v) ? v : 0) + kv.Value;
            }
            foreach (var kv in other.Animals)
            {
                Animals[kv.Key] = (Animals.TryGetValue(kv.Key, out var v) ? v : 0) + kv.Value;
            }
            Borders += other.Borders;
        }
    }
}
