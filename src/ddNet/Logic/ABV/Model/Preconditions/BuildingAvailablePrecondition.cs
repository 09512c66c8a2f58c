namespace ddNet.Logic.ABV.Model.Preconditions
{
    /// <summary>
    /// At least one special building still to be had can be built by the player now (its build
    /// action's preconditions hold).
    /// </summary>
    public class BuildingAvailablePrecondition : PreconditionBase
    {
        public BuildingAvailablePrecondition()
        {
            PreconditionType = PreconditionType.BuildingAvailable;
        }
    }
}
