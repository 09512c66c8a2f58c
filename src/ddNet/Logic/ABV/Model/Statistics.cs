using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;

namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// A player's running totals over their games: their results (GameStatistics) and what they
    /// collected; a player's Collected counts one game the same way.
    /// </summary>
    public class Statistics : GameStatistics
    {
        public Dictionary<RessourceType, int> RessourceCollected { get; set; } = new Dictionary<RessourceType, int>
        {
            { RessourceType.Wood, 0 },
            { RessourceType.Stone, 0 },
            { RessourceType.Reed, 0 }
        };

        public Dictionary<AnimalType, int> AnimalGathered { get; set; } = new Dictionary<AnimalType, int>
        {
            { AnimalType.Sheep, 0 },
            { AnimalType.Pig, 0 },
            { AnimalType.Cow, 0 },
            { AnimalType.Horse, 0 }
        };

        /// <summary>Adds what was collected (kinds that are not counted are left out).</summary>
        internal void Count(Dictionary<RessourceType, int> ressources, Dictionary<AnimalType, int> animals)
        {
            if (ressources != null)
            {
                foreach (var kv in ressources)
                {
                    if (RessourceCollected.ContainsKey(kv.Key))
                    {
                        RessourceCollected[kv.Key] += kv.Value;
                    }
                }
            }
            if (animals != null)
            {
                foreach (var kv in animals)
                {
                    if (AnimalGathered.ContainsKey(kv.Key))
                    {
                        AnimalGathered[kv.Key] += kv.Value;
                    }
                }
            }
        }

        /// <summary>Adds another count (a game's) to this one.</summary>
        public void Add(Statistics other)
        {
            Count(other.RessourceCollected, other.AnimalGathered);
        }
    }
}
