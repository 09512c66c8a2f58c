namespace ddNet.Logic.ABV.Model.Preconditions
{
    /// <summary>
    /// The building goes onto a free field next to (above, below, left or right of) a field with
    /// BuildingType.
    /// </summary>
    public class NextToBuildingPrecondition : PreconditionBase
    {
        public BuildingType BuildingType { get; set; }

        public NextToBuildingPrecondition()
        {
            PreconditionType = PreconditionType.NearToBuilding;
        }
    }
}
