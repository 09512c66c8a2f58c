namespace ddNet.Logic.ABV.Model.Preconditions
{
    /// <summary>
    /// The optional action it belongs to has not been used in the current round (UsedInRound is
    /// set when it is used).
    /// </summary>
    public class OncePerRoundPrecondition : PreconditionBase
    {
        public int UsedInRound { get; set; } = -1;

        public OncePerRoundPrecondition()
        {
            PreconditionType = PreconditionType.OncePerRound;
        }
    }
}
