namespace ddNet.Logic.ABV.Model.Preconditions
{
    /// <summary>
    /// A condition an action or a placement needs (evaluated by PreconditionController).
    /// </summary>
    public interface IPrecondition
    {
        PreconditionType PreconditionType { get; set; }

        /// <summary>
        /// A blocking precondition refuses the action when not met.
        /// </summary>
        bool Blocking { get; set; }
    }
}
