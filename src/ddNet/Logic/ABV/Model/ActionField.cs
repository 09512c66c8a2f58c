using System;
using System.Collections.Generic;
using ddNet.Logic.ABV.Model.Actions;

namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// A village field: who has a worker on it this round, what lies on it, and the actions its
    /// worker starts (none on the fields that only hand over their pool).
    /// </summary>
    public partial class ActionField
    {
        /// <summary>
        /// The player whose worker stands here, Guid.Empty while the field is free.
        /// </summary>
        public Guid OccupiedBy { get; set; }

        public RessourcePool RessourcePool { get; set; } = new RessourcePool();

        /// <summary>
        /// Run in order, each by ActionController.CheckAndExecuteAction, after the worker took the
        /// pool; an action that leaves a prompt open holds back the ones after it until the
        /// prompt is completed.
        /// </summary>
        public List<IAction> OnUseAction { get; set; } = new List<IAction>();
    }
}
