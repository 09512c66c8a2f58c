using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.ABV.Controllers;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// Upgrading up to BuildingAmount stalls (fields with a Stall) to BuildingType (Stallung from
    /// the stall field, Liegestallung as a special building), each at PayDictionary. Answered with
    /// the stall field ids.
    /// </summary>
    public class UpgradeStallAction : PayingActionBase
    {
        public BuildingType BuildingType { get; set; }

        /// <summary>
        /// The price of one upgrade.
        /// </summary>
        public Dictionary<RessourceType, int> PayDictionary { get; set; } = new Dictionary<RessourceType, int>();

        /// <summary>
        /// The most stalls this action may upgrade (0: as many as the player has and can pay).
        /// </summary>
        public int MaxAmount { get; set; }

        /// <summary>
        /// The stalls that may be upgraded in this action.
        /// </summary>
        public int BuildingAmount { get; set; }

        public UpgradeStallAction()
        {
            ActionType = ActionType.UpgradeStall;
        }

        internal override bool Run(Game game, Player player, IABVMessageManager mm)
        {
            PendingIds = null;
            var stalls = player.Farm.FarmFields.Values.Count(f => f.Building == BuildingType.Stall);
            if (MaxAmount > 0 && stalls > MaxAmount)
            {
                stalls = MaxAmount;
            }
            var amount = 0;
            while (amount < stalls && Payment.CanPay(player, Payment.Times(PayDictionary, amount + 1)))
            {
                amount++;
            }
            BuildingAmount = amount;
            if (amount == 0)
            {
                return true;
            }
            return Open(game, player, ReplyType.PlaceObject, mm);
        }

        internal override void AskPlacement(Game game, Player player, IABVMessageManager mm)
        {
            mm.InteractionUpgradeStall(BuildingType, PayDictionary, player.Id, BuildingAmount);
        }

        internal override AnswerResult PlaceObjects(Game game, Player player, List<int> ids, IABVMessageManager mm)
        {
            var fields = player.Farm.FarmFields;
            if (!CountAllowed(ids, BuildingAmount) || ids.Any(id => !fields.ContainsKey(id) || fields[id].Building != BuildingType.Stall))
            {
                return AnswerResult.Refused;
            }
            return PayAndApply(game, player, ids, Payment.Times(PayDictionary, ids.Count), mm);
        }

        internal override AnswerResult Apply(Game game, Player player, List<int> ids, IABVMessageManager mm)
        {
            foreach (var id in ids)
            {
                BuildingController.SetBuilding(game, player, id, BuildingType);
            }
            mm.DisplayUpgradeStalls(BuildingType, player.Id, new List<int>(ids));
            FarmController.RecalculateAnimalCapacity(player.Farm, game, false);
            var followUp = BuildingController.ApplyEffect(game, player, BuildingType, ids[0], mm);
            return followUp == null ? AnswerResult.Finished : StartChild(followUp, game, player, mm);
        }
    }
}
