using System.Collections.Generic;
using ddNet.Logic.ABV.Model.Actions;
using Newtonsoft.Json;

namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// Where a player stands in the current turn: the prompt left open for them (null when none)
    /// and the kind of answer it waits for.
    /// </summary>
    public class PlayerRoundDescription
    {
        public IAction ActionToComplete { get; set; }

        public ReplyType ReplyType { get; set; }

        /// <summary>
        /// The player has placed the worker of the current turn (work phase).
        /// </summary>
        [JsonProperty]
        internal bool WorkerPlaced { get; set; }

        /// <summary>
        /// The player has ended the breeding phase (EndTurn).
        /// </summary>
        [JsonProperty]
        internal bool TurnEnded { get; set; }

        /// <summary>
        /// The actions of the worker's field still to run once the open prompt is completed.
        /// </summary>
        [JsonProperty]
        internal List<IAction> PendingActions { get; set; } = new List<IAction>();

        /// <summary>
        /// The outermost action of the open prompt when ActionToComplete (the action that asked)
        /// runs as a part of it (ActionBase.Child); null otherwise. The answers go to it.
        /// </summary>
        [JsonProperty]
        internal IAction RootAction { get; set; }
    }
}
