namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// The kinds of action.
    /// </summary>
    public enum ActionType
    {
        None,
        /// <summary>Placing fences.</summary>
        PlaceObject,
        /// <summary>Placing fences two at a time (BorderDropHandler treats it apart).</summary>
        DoublePlaceObject,
        PlaceFutterTrog, PlaceBuilding, UpgradeStall, UpgradeWohnhuette, EarnFarmFields, ChooseSpecialBuilding, Choice, Sequence, Optional, EarnChosenRessource, EarnChosenAnimal, PayChosenAnimal, MoveStallTrough, AddWorker
    }
}
