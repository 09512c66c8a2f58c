namespace ddNet.Logic.ABV.Model.Preconditions
{
    /// <summary>
    /// A field of the player's farm holds BuildingType (e.g. a stall to upgrade).
    /// </summary>
    public class HasBuildingPrecondition : PreconditionBase
    {
        public BuildingType BuildingType { get; set; }

        public HasBuildingPrecondition()
        {
            PreconditionType = PreconditionType.HasBuilding;
        }
    }
}
