namespace ddNet.Logic.ABV.Model.Preconditions
{
    /// <summary>
    /// The kinds of precondition (part 2 fills them).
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
