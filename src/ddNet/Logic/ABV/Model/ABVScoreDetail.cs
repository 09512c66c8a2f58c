using System.Collections.Generic;

namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// The parts of a player's score (GameLogicController.CalculatePlayerScore).
    /// </summary>
    public partial class ABVScoreDetail
    {
        /// <summary>
        /// The points of the buildings on the farm, with the score the building effects gave.
        /// </summary>
        public float BuildingScore { get; set; }

        /// <summary>
        /// Points for farm fields that are used (built on, fenced in or holding animals).
        /// </summary>
        public float FarmFieldsFullScore { get; set; }

        /// <summary>
        /// One point per animal owned, per kind.
        /// </summary>
        public Dictionary<AnimalType, float> AnimalCountScores { get; set; } = NewAnimalScores();

        /// <summary>
        /// The bonus for many animals of a kind, per kind.
        /// </summary>
        public Dictionary<AnimalType, float> AnimalBonusScores { get; set; } = NewAnimalScores();

        internal static Dictionary<AnimalType, float> NewAnimalScores()
        {
            return new Dictionary<AnimalType, float>
            {
                { AnimalType.Sheep, 0 },
                { AnimalType.Pig, 0 },
                { AnimalType.Cow, 0 },
                { AnimalType.Horse, 0 }
            };
        }
    }
}
