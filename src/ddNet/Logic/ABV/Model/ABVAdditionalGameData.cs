using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;

namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// The new-game options, the arguments of GameLogicController.CreateNewGame.
    /// </summary>
    public partial class ABVAdditionalGameData : IAdditionalGameData
    {
        public int FarmFieldExpansions { get; set; }

        public int StallStallungen { get; set; }

        public int FutterTrogCount { get; set; }

        public int RoundAmount { get; set; }

        public int WorkersAmount { get; set; }

        /// <summary>
        /// The special buildings of the expansion in play, by BuildingType name.
        /// </summary>
        public List<string> SelectedBuildings { get; set; } = new List<string>();
    }
}
