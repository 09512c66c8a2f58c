using System;
using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;
using Newtonsoft.Json;

namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// A whole game: the two players (in seat order), the village fields, the supplies, the round,
    /// phase and turn, the buildings, the open prompts and the record of moves. It is saved and
    /// sent as JSON (JsonHelper) as it is.
    /// </summary>
    public partial class Game : IBaseGame<Game, Player, Statistics>
    {
        public Guid Id { get; set; }

        public Dictionary<Guid, Player> Players { get; set; } = new Dictionary<Guid, Player>();

        public Guid PlayerOneID { get; set; }

        public Guid PlayerTwoID { get; set; }

        public List<Guid> PlayerGuidsSorted { get; set; } = new List<Guid>();

        /// <summary>
        /// The player whose turn it is.
        /// </summary>
        public Guid CurrentPlayer { get; set; }

        /// <summary>
        /// The player who begins the next round.
        /// </summary>
        public Guid StartPlayer { get; set; }

        /// <summary>
        /// The player who placed a worker in the turn that is running; empty once the turn has
        /// passed.
        /// </summary>
        public Guid LastWorkerPlacedPlayer { get; set; }

        /// <summary>
        /// Zero-based; -1 until the first fill phase.
        /// </summary>
        public int CurrentRound { get; set; } = -1;

        public GamePhase GamePhase { get; set; }

        public Dictionary<ActionFieldType, ActionField> ActionFields { get; set; } = new Dictionary<ActionFieldType, ActionField>();

        /// <summary>
        /// Troughs left in the supply.
        /// </summary>
        public int FutterTrogLeft { get; set; }

        /// <summary>
        /// Stalls left in the supply.
        /// </summary>
        public int StallStallungLeft { get; set; }

        /// <summary>
        /// Farm expansions left in the supply.
        /// </summary>
        public int EarnFarmFieldsLeft { get; set; }

        /// <summary>
        /// The special buildings still to be had.
        /// </summary>
        public List<BuildingType> AvailableBuildings { get; set; } = new List<BuildingType>();

        /// <summary>
        /// The building table of this game: every building kind in play with its definition.
        /// </summary>
        public Dictionary<BuildingType, Building> AllBuildings { get; set; } = new Dictionary<BuildingType, Building>();

        public Dictionary<Guid, PlayerRoundDescription> PlayerRoundDescriptions { get; set; } = new Dictionary<Guid, PlayerRoundDescription>();

        public MetaGameInfos MetaGameInfos { get; set; } = new MetaGameInfos();

        public NetworkGameInfos NetworkGameInfos { get; set; }

        /// <summary>
        /// The record of moves, one entry per step; a new game has one empty step.
        /// </summary>
        public List<TurnStep> TurnSteps { get; set; } = new List<TurnStep>();

        /// <summary>
        /// The number of rounds the game lasts.
        /// </summary>
        [JsonProperty]
        internal int RoundAmount { get; set; }

        /// <summary>
        /// Moves of the step being replayed after SetGameToPreviousState that are not to be
        /// recorded a second time.
        /// </summary>
        [JsonProperty]
        internal int ReplayMovesPending { get; set; }
    }
}
