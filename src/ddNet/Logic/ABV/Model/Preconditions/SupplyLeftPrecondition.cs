namespace ddNet.Logic.ABV.Model.Preconditions
{
    /// <summary>
    /// The game's supply for the village field Supply still holds a piece: troughs (FutterTrog),
    /// stalls (Stallstallung) or farm expansions (EarnFarmFields).
    /// </summary>
    public class SupplyLeftPrecondition : PreconditionBase
    {
        public ActionFieldType Supply { get; set; }

        public SupplyLeftPrecondition()
        {
            PreconditionType = PreconditionType.SupplyLeft;
        }
    }
}
