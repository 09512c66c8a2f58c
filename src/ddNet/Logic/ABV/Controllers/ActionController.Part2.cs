using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;

namespace ddNet.Logic.ABV.Controllers
{
    public partial class ActionController
    {
        /// <summary>
        /// The blocking preconditions of action (placement ones on one and the same free field).
        /// An action that is the player's open prompt is only asked again, so it is let through.
        /// </summary>
        static partial void EvaluatePreconditions(IAction action, Game game, Player player, ref bool met)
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
