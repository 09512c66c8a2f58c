using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model.Preconditions;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// An action a building gives its owner to use besides the worker action
    /// (Player.AdditionalActions, started by GameLogicController.AdditionalAction with LocaCode),
    /// once per round: its Preconditions hold a OncePerRoundPrecondition.
    /// </summary>
    public class OptionalAction : ActionBase
    {
        /// <summary>
        /// Names the action (its button and text), e.g. "Optional_Kehlhof".
        /// </summary>
        public string LocaCode { get; set; }

        /// <summary>
        /// What the optional action does.
        /// </summary>
        public ActionBase Action { get; set; }

        public OptionalAction()
        {
            ActionType = ActionType.Optional;
        }

        internal override bool Run(Game game, Player player, IABVMessageManager mm)
        {
            foreach (var precondition in Preconditions)
            {
                var once = precondition as OncePerRoundPrecondition;
                if (once != null)
                {
                    once.UsedInRound = game.CurrentRound;
                }
            }
            return StartChild(Action, game, player, mm) == AnswerResult.Finished;
        }
    }
}
