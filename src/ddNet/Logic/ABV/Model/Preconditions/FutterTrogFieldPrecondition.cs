namespace ddNet.Logic.ABV.Model.Preconditions
{
    /// <summary>
    /// The building goes onto a field that has a trough and no building.
    /// </summary>
    public class FutterTrogFieldPrecondition : PreconditionBase
    {
        public FutterTrogFieldPrecondition()
        {
            PreconditionType = PreconditionType.PlaceFutterTopTrough;
        }
    }
}
