using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.ABV.Controllers;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// The trough field: up to MaxTroughs troughs from the game's supply onto fields of the
    /// player's farm that have none, the first FreeAmount free, each further one at PayDictionary
    /// less the player's discounts. Answered with the field ids or "done".
    /// </summary>
    public class PlaceFutterTrogAction : PayingActionBase
    {
        /// <summary>
        /// Troughs one use of the field may place.
        /// </summary>
        public const int MaxTroughs = 3;

        /// <summary>
        /// The price of a trough that is not free.
        /// </summary>
        public Dictionary<RessourceType, int> PayDictionary { get; set; } = new Dictionary<RessourceType, int>();

        public int FreeAmount { get; set; } = 1;

        /// <summary>
        /// Troughs that may be placed in this action.
        /// </summary>
        public int TrogsToPlace { get; set; }

        public PlaceFutterTrogAction()
        {
            ActionType = ActionType.PlaceFutterTrog;
        }

        internal override bool Run(Game game, Player player, IABVMessageManager mm)
        {
            PendingIds = null;
            var room = Math.Min(MaxTroughs, Math.Min(game.FutterTrogLeft, player.Farm.FarmFields.Values.Count(f => !f.FutterTrog)));
            var count = Math.Min(FreeAmount, room);
            var price = Payment.Discounted(PayDictionary, player);
            while (count < room && Payment.CanPay(player, Payment.Times(price, count + 1 - FreeAmount)))
            {
                count++;
            }
            TrogsToPlace = count;
            if (count == 0)
            {
                return true;
            }
            return Open(game, player, ReplyType.PlaceObject, mm);
        }

        internal override void AskPlacement(Game game, Player player, IABVMessageManager mm)
        {
            mm.InteractionPlaceFutterTrog(TrogsToPlace, PayDictionary, player.Id, FreeAmount);
        }

        internal override AnswerResult PlaceObjects(Game game, Player player, List<int> ids, IABVMessageManager mm)
        {
            var fields = player.Farm.FarmFields;
            if (!CountAllowed(ids, Math.Min(TrogsToPlace, game.FutterTrogLeft)) || ids.Any(id => !fields.ContainsKey(id) || fields[id].FutterTrog))
            {
                return AnswerResult.Refused;
            }
            var paid = Math.Max(0, ids.Count - FreeAmount);
            return PayAndApply(game, player, ids, Payment.Times(Payment.Discounted(PayDictionary, player), paid), mm);
        }

        internal override AnswerResult Apply(Game game, Player player, List<int> ids, IABVMessageManager mm)
        {
            foreach (var id in ids)
            {
                player.Farm.FarmFields[id].FutterTrog = true;
            }
            game.FutterTrogLeft -= ids.Count;
            mm.DisplayPlaceFutterTrogs(player.Id, new List<int>(ids));
            FarmController.RecalculateAnimalCapacity(player.Farm, game, false);
            return AnswerResult.Finished;
        }

        internal override AnswerResult Done(Game game, Player player, IABVMessageManager mm)
        {
            return PendingIds == null ? AnswerResult.Finished : AnswerResult.Refused;
        }
    }
}
