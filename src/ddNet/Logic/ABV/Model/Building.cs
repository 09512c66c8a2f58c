using System.Collections.Generic;
using ddNet.Logic.ABV.Model.Actions;

namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// What a building effect does, as the callbacks report it. None for buildings without one.
    /// </summary>
    public enum BuildingEffect
    {
        None,
        ScorePerRessource, ScorePerNeighbourFieldWithBuilding, ScoreByMinAnimals, LostScorePerBuildingInRow, MinAnimalToReproduce, AnimalCapacityToFreeNeighbours, AddActionTime, Discount, OptionalAction, EarnChosenAnimal, TradeAnimal
    }

    /// <summary>
    /// One entry of the building table (Game.AllBuildings): the action that builds it (with its
    /// preconditions), its cost, its points, the room for animals on its field, and its effect.
    /// </summary>
    public class Building
    {
        public IAction BuildAction { get; set; }

        public Dictionary<RessourceType, int> Cost { get; set; } = new Dictionary<RessourceType, int>();

        public float Points { get; set; }

        /// <summary>
        /// Room the building gives on its field, per kind (Any: for any kind).
        /// </summary>
        public Dictionary<AnimalType, int> AnimalCapacity { get; set; } = new Dictionary<AnimalType, int>();

        public BuildingEffect Effect { get; set; }

        /// <summary>
        /// The number the effect works with (points per resource, per neighbour or per building,
        /// the minimum animals to breed, room per neighbour field, the discount, animals earned).
        /// </summary>
        public float EffectValue { get; set; }
    }
}
