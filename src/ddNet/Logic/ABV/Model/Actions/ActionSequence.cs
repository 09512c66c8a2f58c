using System.Collections.Generic;
using ddNet.Logic.ABV.Controllers;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// Several actions one after the other (e.g. a trade: paying an animal, then earning one);
    /// each asks in turn, an action whose preconditions do not hold is left out, and the sequence
    /// is finished when the last one is.
    /// </summary>
    public class ActionSequence : ActionBase
    {
        public List<ActionBase> Actions { get; set; } = new List<ActionBase>();

        /// <summary>
        /// The index of the next action to start.
        /// </summary>
        public int Next { get; set; }

        public ActionSequence()
        {
            ActionType = ActionType.Sequence;
        }

        internal override bool Run(Game game, Player player, IABVMessageManager mm)
        {
            Next = 0;
            return ChildFinished(game, player, mm) == AnswerResult.Finished;
        }

        internal override AnswerResult ChildFinished(Game game, Player player, IABVMessageManager mm)
        {
            while (Next < Actions.Count)
            {
                var action = Actions[Next++];
                if (!PreconditionController.AllMet(action.Preconditions, game, player))
                {
                    continue;
                }
                return StartChild(action, game, player, mm);
            }
            return AnswerResult.Finished;
        }
    }
}
