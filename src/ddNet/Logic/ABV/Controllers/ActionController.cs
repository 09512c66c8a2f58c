using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;

namespace ddNet.Logic.ABV.Controllers
{
    /// <summary>
    /// Runs the actions of village fields, buildings and optional actions (see IAction).
    /// </summary>
    public class ActionController
    {
        /// <summary>
        /// Runs action for player when its blocking preconditions hold. Returns false while it
        /// waits for the player's answer (a prompt is open), true otherwise: finished, no action,
        /// or skipped because a blocking precondition fails (then nothing changed).
        /// </summary>
        public static bool CheckAndExecuteAction(IAction action, Game game, Player player, IABVMessageManager mm)
        {
            if (action == null)
            {
                return true;
            }
            if (!PreconditionsMet(action, game, player))
            {
                return true;
            }
            return action.Execute(game, player, mm);
        }

        /// <summary>
        /// Whether every blocking precondition of action holds for player (EvaluatePreconditions
        /// evaluates them).
        /// </summary>
        internal static bool PreconditionsMet(IAction action, Game game, Player player)
        {
            var met = true;
            if (action != null && action.Preconditions != null && action.Preconditions.Count > 0)
            {
                EvaluatePreconditions(action, game, player, ref met);
            }
            return met;
        }

        /// <summary>
        /// Sets met to false when a blocking precondition of action fails (placement ones on one
        /// and the same free field). An action that is the player's open prompt is only asked
        /// again, so it is let through.
        /// </summary>
        private static void EvaluatePreconditions(IAction action, Game game, Player player, ref bool met)
        {
            PlayerRoundDescription description;
            if (game.PlayerRoundDescriptions.TryGetValue(player.Id, out description) && description.ActionToComplete == action)
            {
                return;
            }
            met = PreconditionController.AllMet(action.Preconditions, game, player);
        }
    }
}
