using System.Collections.Generic;
using ddNet.Logic.Base.ddNetMessaging;
using Newtonsoft.Json;

namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// One step of the game's record: the moves (Request*Message) made from one turn handover to
    /// the next, in order, and the state the game had when the step began, so that the game can
    /// be set back to it (GameLogicController.SetGameToPreviousState) and the moves replayed.
    /// </summary>
    public partial class TurnStep
    {
        public List<ddNetMessageBase> Actions { get; set; } = new List<ddNetMessageBase>();

        /// <summary>
        /// The game (without its TurnSteps) as JSON when the step began; kept for the last two
        /// steps only.
        /// </summary>
        [JsonProperty]
        internal string StartState { get; set; }
    }
}
