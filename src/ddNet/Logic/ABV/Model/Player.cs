using System;
using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model.Actions;
using Newtonsoft.Json;

namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// A seat of the game: who plays it, their farm, their workers and their score.
    /// </summary>
    public class Player : IBasePlayer<Player, Statistics>
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string ImageUrl { get; set; }

        /// <summary>
        /// Kept up to date by GameLogicController.CalculatePlayerScore.
        /// </summary>
        public float Score { get; set; }

        public ABVScoreDetail ABVScoreDetail { get; set; } = new ABVScoreDetail();

        /// <summary>
        /// Workers still to place this round.
        /// </summary>
        public int ActionsLeft { get; set; }

        /// <summary>
        /// Workers the player gets at the start of each round.
        /// </summary>
        public int WorkerPerRound { get; set; }

        public Farm Farm { get; set; } = new Farm();

        /// <summary>
        /// Resources taken off the player's costs (buildings give them).
        /// </summary>
        public Dictionary<RessourceType, int> Discounts { get; set; } = new Dictionary<RessourceType, int>();

        /// <summary>
        /// The optional actions (OptionalAction) the player's buildings give, usable besides the
        /// worker action.
        /// </summary>
        public List<IAction> AdditionalActions { get; set; } = new List<IAction>();

        /// <summary>
        /// Breeding gives a young one of a kind when at least this many of it stand on the farm.
        /// </summary>
        [JsonProperty]
        internal int MinAnimalsToReproduce { get; set; } = 2;

        /// <summary>
        /// Score that building effects gave during the game (part of BuildingScore).
        /// </summary>
        [JsonProperty]
        internal float EffectScore { get; set; }

        /// <summary>
        /// Owned animals not standing on a field, only the kinds with any.
        /// </summary>
        public Dictionary<AnimalType, int> GetUnplacedAnimals()
        {
            return PlayerController.GetUnplacedAnimals(this);
        }

        /// <summary>
        /// What the player collected in this game: the village fields' resources and animals, the
        /// resources and animals of choice the buildings give, and the young of breeding. The
        /// server counts it into the account's statistics when the game ends.
        /// </summary>
        public Statistics Collected { get; set; } = new Statistics();
    }
}
