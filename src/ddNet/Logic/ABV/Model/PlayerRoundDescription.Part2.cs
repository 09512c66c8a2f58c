using ddNet.Logic.ABV.Model.Actions;
using Newtonsoft.Json;

namespace ddNet.Logic.ABV.Model
{
    public partial class PlayerRoundDescription
    {
        /// <summary>
        /// The outermost action of the open prompt when ActionToComplete (the action that asked)
        /// runs as a part of it (ActionBase.Child); null otherwise. The answers go to it.
        /// </summary>
        [JsonProperty]
        internal IAction RootAction { get; set; }
    }
}
