using System;
using System.Collections.Generic;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model.Preconditions;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// What a CompleteAction* answer did to the open prompt.
    /// </summary>
    public enum AnswerResult
    {
        /// <summary>The rules do not allow the answer: nothing changed, the prompt stays open.</summary>
        Refused,
        /// <summary>The answer was applied and the action asks again (a prompt is open).</summary>
        Open,
        /// <summary>The answer was applied and the action is finished.</summary>
        Finished
    }

    /// <summary>
    /// The common part of the part-2 actions: the prompt they open (see IAction), the answers they
    /// take (one method per CompleteAction* call, each refusing unless the action overrides it),
    /// the village field whose action they are (where payments are reported to), and the further
    /// action (Child) they may run as a part of themselves.
    /// <para>
    /// The player's open prompt (ActionToComplete) is the action that asked; while it runs as the
    /// Child of another, PlayerRoundDescription.RootAction holds the outermost one, the answers go
    /// from there to the innermost child, and when that finishes its parent goes on
    /// (ChildFinished).
    /// </para>
    /// </summary>
    public abstract class ActionBase : IAction
    {
        public ActionType ActionType { get; set; }

        public List<IPrecondition> Preconditions { get; set; } = new List<IPrecondition>();

        /// <summary>
        /// The village field the action belongs to (None for a building's or an optional action).
        /// </summary>
        public ActionFieldType ActionFieldType { get; set; }

        /// <summary>
        /// The further action running as part of this one, null when none.
        /// </summary>
        public ActionBase Child { get; set; }

        /// <summary>
        /// Runs the action, or, when it is already the player's open prompt (a reloaded game),
        /// only asks again.
        /// </summary>
        public bool Execute(Game game, Player player, IABVMessageManager mm)
        {
            var description = game.PlayerRoundDescriptions[player.Id];
            if (description.ActionToComplete == this || (description.ActionToComplete != null && description.RootAction == this))
            {
                Innermost().Ask(game, player, mm);
                return false;
            }
            Child = null;
            return Run(game, player, mm);
        }

        /// <summary>
        /// Starts the action: true when it is finished, false when it left a prompt open.
        /// </summary>
        internal abstract bool Run(Game game, Player player, IABVMessageManager mm);

        /// <summary>
        /// Whether the action could do anything for player now (by default: its blocking
        /// preconditions hold).
        /// </summary>
        internal virtual bool Possible(Game game, Player player)
        {
            return PreconditionController.AllMet(Preconditions, game, player);
        }

        /// <summary>
        /// Calls the Interaction* callback of the prompt the action waits on.
        /// </summary>
        internal virtual void Ask(Game game, Player player, IABVMessageManager mm)
        {
        }

        internal virtual AnswerResult PlaceObjects(Game game, Player player, List<int> ids, IABVMessageManager mm) { return AnswerResult.Refused; }

        internal virtual AnswerResult ChooseDirection(Game game, Player player, BorderDirection direction, IABVMessageManager mm) { return AnswerResult.Refused; }

        internal virtual AnswerResult ChooseRessource(Game game, Player player, RessourceType ressource, IABVMessageManager mm) { return AnswerResult.Refused; }

        internal virtual AnswerResult ChooseAnimal(Game game, Player player, AnimalType animal, IABVMessageManager mm) { return AnswerResult.Refused; }

        internal virtual AnswerResult ChooseBuilding(Game game, Player player, BuildingType building, IABVMessageManager mm) { return AnswerResult.Refused; }

        internal virtual AnswerResult Optional(Game game, Player player, bool answer, IABVMessageManager mm) { return AnswerResult.Refused; }

        internal virtual AnswerResult MoveStallTrough(Game game, Player player, int fromId, int toId, bool isTrough, IABVMessageManager mm) { return AnswerResult.Refused; }

        /// <summary>
        /// The player leaves the rest of the step undone; refused where the step must be answered.
        /// </summary>
        internal virtual AnswerResult Done(Game game, Player player, IABVMessageManager mm) { return AnswerResult.Refused; }

        /// <summary>
        /// What this action does once its Child has finished; by default it is finished too.
        /// </summary>
        internal virtual AnswerResult ChildFinished(Game game, Player player, IABVMessageManager mm) { return AnswerResult.Finished; }

        /// <summary>
        /// Hands an answer to the innermost running action; when that finishes, its parents go on.
        /// </summary>
        internal AnswerResult Dispatch(Func<ActionBase, AnswerResult> answer, Game game, Player player, IABVMessageManager mm)
        {
            if (Child == null)
            {
                return answer(this);
            }
            var result = Child.Dispatch(answer, game, player, mm);
            if (result == AnswerResult.Finished)
            {
                Child = null;
                result = ChildFinished(game, player, mm);
            }
            return result;
        }

        /// <summary>
        /// Leaves the prompt open for player with the answer it waits for, and asks.
        /// </summary>
        protected bool Open(Game game, Player player, ReplyType replyType, IABVMessageManager mm)
        {
            var description = game.PlayerRoundDescriptions[player.Id];
            description.ActionToComplete = this;
            description.ReplyType = replyType;
            Ask(game, player, mm);
            return false;
        }

        /// <summary>
        /// Runs child as part of this action. Finished when it finished at once (and this action
        /// has nothing more to do), else Open, with this action as the root of the open prompt.
        /// </summary>
        protected AnswerResult StartChild(ActionBase child, Game game, Player player, IABVMessageManager mm)
        {
            if (child.ActionFieldType == ActionFieldType.None)
            {
                child.ActionFieldType = ActionFieldType;
            }
            child.Child = null;
            if (child.Run(game, player, mm))
            {
                return ChildFinished(game, player, mm);
            }
            Child = child;
            game.PlayerRoundDescriptions[player.Id].RootAction = this;
            return AnswerResult.Open;
        }

        private ActionBase Innermost()
        {
            var action = this;
            while (action.Child != null)
            {
                action = action.Child;
            }
            return action;
        }
    }
}
