using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.ABV.Controllers;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// Placing fences on free borders of the player's farm: first the player's own unplaced fences
    /// (free), then bought ones at PayDictionary each, as far as the player can pay. Answered with
    /// the border ids (CompleteActionPlaceObjects) or "done" (the fences stay unplaced).
    /// ActionType is DoublePlaceObject when more than one fence may be placed, else PlaceObject.
    /// </summary>
    public class PlaceBorderAction : PayingActionBase
    {
        /// <summary>
        /// The price of one bought fence.
        /// </summary>
        public Dictionary<RessourceType, int> PayDictionary { get; set; } = new Dictionary<RessourceType, int>();

        /// <summary>
        /// Fences that may be placed in this action (free and bought).
        /// </summary>
        public int BordersToPlace { get; set; }

        /// <summary>
        /// Of them, the player's own unplaced fences.
        /// </summary>
        public int FreeBorders { get; set; }

        public PlaceBorderAction()
        {
            ActionType = ActionType.PlaceObject;
        }

        internal override bool Run(Game game, Player player, IABVMessageManager mm)
        {
            PendingIds = null;
            var farm = player.Farm;
            var open = farm.FarmFieldBorders.Values.Count(b => !b.Occupied);
            var free = Math.Min(farm.RessourcePool.Borders, open);
            var bought = 0;
            while (free + bought < open && Payment.CanPay(player, Payment.Times(PayDictionary, bought + 1)))
            {
                bought++;
            }
            FreeBorders = free;
            BordersToPlace = free + bought;
            if (BordersToPlace == 0)
            {
                return true;
            }
            ActionType = BordersToPlace > 1 ? ActionType.DoublePlaceObject : ActionType.PlaceObject;
            return Open(game, player, ReplyType.PlaceObject, mm);
        }

        /// <summary>
        /// Possible while a border is free and the player has a fence or can buy one.
        /// </summary>
        internal override bool Possible(Game game, Player player)
        {
            var farm = player.Farm;
            return farm.FarmFieldBorders.Values.Any(b => !b.Occupied)
                   && (farm.RessourcePool.Borders > 0 || Payment.CanPay(player, PayDictionary));
        }

        internal override void AskPlacement(Game game, Player player, IABVMessageManager mm)
        {
            mm.InteractionPlaceBorder(BordersToPlace, PayDictionary, player.Id, FreeBorders);
        }

        internal override AnswerResult PlaceObjects(Game game, Player player, List<int> ids, IABVMessageManager mm)
        {
            var borders = player.Farm.FarmFieldBorders;
            if (!CountAllowed(ids, BordersToPlace) || ids.Any(id => !borders.ContainsKey(id) || borders[id].Occupied))
            {
                return AnswerResult.Refused;
            }
            var bought = Math.Max(0, ids.Count - FreeBorders);
            return PayAndApply(game, player, ids, Payment.Times(PayDictionary, bought), mm);
        }

        internal override AnswerResult Apply(Game game, Player player, List<int> ids, IABVMessageManager mm)
        {
            var farm = player.Farm;
            foreach (var id in ids)
            {
                farm.FarmFieldBorders[id].Occupied = true;
            }
            farm.RessourcePool.Borders -= Math.Min(ids.Count, FreeBorders);
            mm.DisplayPlaceBorders(player.Id, new List<int>(ids));
            FarmController.RecalculateAnimalCapacity(farm, game, false);
            return AnswerResult.Finished;
        }

        internal override AnswerResult Done(Game game, Player player, IABVMessageManager mm)
        {
            return PendingIds == null ? AnswerResult.Finished : AnswerResult.Refused;
        }
    }
}
