/*
 * The player gains Amount of one resource they choose. Run only opens a Ressource prompt.
 * ChooseRessource, called with the answer, refuses WoodStone, adds the amount to the farm pool,
 * counts it as collected and reports it.
 */
using System.Collections.Generic;
using ddNet.Logic.ABV.Controllers;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// The player earns Amount of a resource of their choice: wood, stone or reed
    /// (InteractionPlayerEarnChosenRessource, answered with CompleteActionChooseRessource).
    /// </summary>
    public class EarnChosenRessourceAction : ActionBase
    {
        public int Amount { get; set; } = 1;

        public EarnChosenRessourceAction()
        {
            ActionType = ActionType.EarnChosenRessource;
        }

        internal override bool Run(Game game, Player player, IABVMessageManager mm)
        {
            return Open(game, player, ReplyType.Ressource, mm);
        }

        internal override void Ask(Game game, Player player, IABVMessageManager mm)
        {
            mm.InteractionPlayerEarnChosenRessource(player.Id);
        }

        internal override AnswerResult ChooseRessource(Game game, Player player, RessourceType ressource, IABVMessageManager mm)
        {
            // WoodStone is the only refused value, and refusing leaves the prompt open with
            // nothing changed.
            if (ressource == RessourceType.WoodStone)
            {
                return AnswerResult.Refused;
            }
            var pool = player.Farm.RessourcePool.Ressources;
            int held;
            // TryGetValue leaves held at 0 when the pool has no entry. For example, with no reed
            // and Amount 1, the pool ends with reed 1 instead of throwing on a missing key.
            pool.TryGetValue(ressource, out held);
            pool[ressource] = held + Amount;
            // Null stands for "no animals" in the collected tally; only the resource part is
            // counted.
            player.Collected.Count(new Dictionary<RessourceType, int> { { ressource, Amount } }, null);
            mm.DisplayPlayerEarnRessource(new Dictionary<RessourceType, int> { { ressource, Amount } }, player.Id);
            return AnswerResult.Finished;
        }
    }
}
