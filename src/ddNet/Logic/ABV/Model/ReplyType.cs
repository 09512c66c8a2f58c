namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// The answer an open prompt waits for, i.e. which CompleteAction* call closes it. None while
    /// no prompt is open.
    /// </summary>
    public enum ReplyType
    {
        None,
        /// <summary>Ids of fields or borders (CompleteActionPlaceObjects).</summary>
        PlaceObject,
        /// <summary>A direction (CompleteActionChooseDirection).</summary>
        Direction,
        /// <summary>A resource (CompleteActionChooseRessource).</summary>
        Ressource,
        /// <summary>An animal kind (CompleteActionChooseAnimal).</summary>
        Animal,
        /// <summary>A building kind (CompleteActionChooseBuilding).</summary>
        Building,
        /// <summary>Yes or no (CompleteActionOptional).</summary>
        Optional,
        /// <summary>Moving a stall or trough (CompleteActionMoveStallTrough).</summary>
        MoveStallTrough
    }
}
