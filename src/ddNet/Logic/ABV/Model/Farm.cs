using System.Collections.Generic;
using Newtonsoft.Json;

namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// A player's farm: its fields and borders (ids unique within the game), what the player owns
    /// (RessourcePool: resources, all animals, unplaced fences), how many animals stand on fields
    /// (PlacedAnimals), the pastures and the buildings.
    /// </summary>
    public partial class Farm
    {
        public Dictionary<int, FarmField> FarmFields { get; set; } = new Dictionary<int, FarmField>();

        public Dictionary<int, FarmFieldBorder> FarmFieldBorders { get; set; } = new Dictionary<int, FarmFieldBorder>();

        /// <summary>
        /// The id of FirstTopField.
        /// </summary>
        [JsonProperty]
        internal int FirstTopFieldId { get; set; }

        /// <summary>
        /// Every animal the player owns, placed or not, is in RessourcePool.Animals.
        /// </summary>
        public RessourcePool RessourcePool { get; set; } = new RessourcePool();

        /// <summary>
        /// Animals standing on fields, per kind.
        /// </summary>
        public Dictionary<AnimalType, int> PlacedAnimals { get; set; } = new Dictionary<AnimalType, int>
        {
            { AnimalType.Sheep, 0 },
            { AnimalType.Pig, 0 },
            { AnimalType.Cow, 0 },
            { AnimalType.Horse, 0 }
        };

        public Dictionary<int, Pasture> Pastures { get; set; } = new Dictionary<int, Pasture>();

        /// <summary>
        /// Each building kind on the farm with the ids of the fields it stands on.
        /// </summary>
        public Dictionary<BuildingType, List<int>> Buildings { get; set; } = new Dictionary<BuildingType, List<int>>();

        /// <summary>
        /// The bottom field of the column with the dwelling (the dwelling stands on it); the
        /// farm's other columns lie left and right of that column.
        /// </summary>
        public FarmField FirstTopField()
        {
            return FarmFields[FirstTopFieldId];
        }
    }
}
