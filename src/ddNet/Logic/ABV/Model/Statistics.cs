using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;

namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// A player's running totals over their games: what they collected.
    /// </summary>
    public partial class Statistics : IGameStatistics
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
    }
}
