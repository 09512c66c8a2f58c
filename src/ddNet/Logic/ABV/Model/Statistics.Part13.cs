using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;

namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// Issue 13: the account's results (GameStatistics) besides what it collected; a player's
    /// Collected counts one game the same way.
    /// </summary>
    public partial class Statistics : GameStatistics
    {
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
