namespace ddNet.Logic.ABV.Model.Preconditions
{
    /// <summary>
    /// The kinds of precondition an action or a building carries (IPrecondition.PreconditionType).
    /// </summary>
    public enum PreconditionType
    {
        RowEmptySpaceForBuilding,
        PlaceFutterTopTrough,
        PlaceBuildingConstraint,
        NearToBuilding,
        CanPay, SupplyLeft, HasBuilding, OncePerRound, BuildingAvailable
    }
}
