using System.Collections.Generic;
using ddNet.Logic.ABV.Controllers;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// An action that places something on chosen fields and pays for it. When the cost holds
    /// WoodStone and the player could pay it in wood as well as in stone, the placement waits
    /// for the player's choice (InteractionPayWoodStone, answered by CompleteActionChooseRessource).
    /// </summary>
    public abstract class PayingActionBase : ActionBase
    {
        /// <summary>
        /// The fields chosen while the payment choice is open (null when none is).
        /// </summary>
        public List<int> PendingIds { get; set; }

        /// <summary>
        /// The cost waiting for the choice of wood or stone.
        /// </summary>
        public Dictionary<RessourceType, int> PendingCost { get; set; }

        /// <summary>
        /// Asks for the fields (the action's own Interaction* callback).
        /// </summary>
        internal abstract void AskPlacement(Game game, Player player, IABVMessageManager mm);

        /// <summary>
        /// Puts the paid-for objects onto ids and reports it.
        /// </summary>
        internal abstract AnswerResult Apply(Game game, Player player, List<int> ids, IABVMessageManager mm);

        internal override void Ask(Game game, Player player, IABVMessageManager mm)
        {
            if (PendingIds != null)
            {
                mm.InteractionPayWoodStone(Payment.WoodStone(PendingCost), player.Id, ActionFieldType);
            }
            else
            {
                AskPlacement(game, player, mm);
            }
        }

        /// <summary>
        /// Pays cost for ids and applies them, or asks first how to pay the WoodStone part.
        /// Refused when the player cannot pay.
        /// </summary>
        protected AnswerResult PayAndApply(Game game, Player player, List<int> ids, Dictionary<RessourceType, int> cost, IABVMessageManager mm)
        {
            var wood = Payment.PayableWith(player, cost, RessourceType.Wood);
            var stone = Payment.PayableWith(player, cost, RessourceType.Stone);
            if (!wood && !stone)
            {
                return AnswerResult.Refused;
            }
            if (Payment.WoodStone(cost) > 0 && wood && stone)
            {
                PendingIds = new List<int>(ids);
                PendingCost = new Dictionary<RessourceType, int>(cost);
                Open(game, player, ReplyType.Ressource, mm);
                return AnswerResult.Open;
            }
            Payment.Pay(player, Payment.Resolve(cost, wood ? RessourceType.Wood : RessourceType.Stone), ActionFieldType, mm);
            return Apply(game, player, ids, mm);
        }

        internal override AnswerResult ChooseRessource(Game game, Player player, RessourceType ressource, IABVMessageManager mm)
        {
            if (PendingIds == null || (ressource != RessourceType.Wood && ressource != RessourceType.Stone)
                || !Payment.PayableWith(player, PendingCost, ressource))
            {
                return AnswerResult.Refused;
            }
            var ids = PendingIds;
            var cost = PendingCost;
            PendingIds = null;
            PendingCost = null;
            Payment.Pay(player, Payment.Resolve(cost, ressource), ActionFieldType, mm);
            return Apply(game, player, ids, mm);
        }

        /// <summary>
        /// Whether ids are distinct and between 1 and max of them.
        /// </summary>
        protected static bool CountAllowed(List<int> ids, int max)
        {
            return ids != null && ids.Count >= 1 && ids.Count <= max && new HashSet<int>(ids).Count == ids.Count;
        }
    }
}
