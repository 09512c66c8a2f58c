namespace ddNet.Logic.ABV.Model.Preconditions
{
    /// <summary>
    /// The common part of the preconditions (PreconditionController evaluates them). Blocking by
    /// default.
    /// </summary>
    public abstract class PreconditionBase : IPrecondition
    {
        public PreconditionType PreconditionType { get; set; }

        public bool Blocking { get; set; } = true;
    }
}
