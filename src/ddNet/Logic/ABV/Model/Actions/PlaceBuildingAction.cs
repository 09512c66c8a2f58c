using System.Collections.Generic;
using ddNet.Logic.ABV.Controllers;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// Building BuildingType (a stall from the stall field, or a special building) on a free field
    /// of the player's farm that its placement preconditions allow, paying the building table's
    /// cost. Answered with the one field id. Then the building's effect takes hold, which may ask
    /// further (its action runs as Child).
    /// </summary>
    public class PlaceBuildingAction : PayingActionBase
    {
        public BuildingType BuildingType { get; set; }

        public PlaceBuildingAction()
        {
            ActionType = ActionType.PlaceBuilding;
        }

        internal override bool Run(Game game, Player player, IABVMessageManager mm)
        {
            PendingIds = null;
            return Open(game, player, ReplyType.PlaceObject, mm);
        }

        internal override void AskPlacement(Game game, Player player, IABVMessageManager mm)
        {
            mm.InteractionPlaceBuilding(BuildingType, player.Id);
        }

        internal override AnswerResult PlaceObjects(Game game, Player player, List<int> ids, IABVMessageManager mm)
        {
            FarmField field;
            if (!CountAllowed(ids, 1) || !player.Farm.FarmFields.TryGetValue(ids[0], out field)
                || !PreconditionController.FieldAllowedByAll(Preconditions, game, player, field)
                || (BuildingType == BuildingType.Stall && game.StallStallungLeft <= 0))
            {
                return AnswerResult.Refused;
            }
            return PayAndApply(game, player, ids, BuildingController.GetBuilding(game, BuildingType).Cost, mm);
        }

        internal override AnswerResult Apply(Game game, Player player, List<int> ids, IABVMessageManager mm)
        {
            var fieldId = ids[0];
            BuildingController.SetBuilding(game, player, fieldId, BuildingType);
            if (BuildingType == BuildingType.Stall)
            {
                game.StallStallungLeft--;
            }
            mm.DisplayPlaceBuilding(BuildingType, player.Id, fieldId);
            FarmController.RecalculateAnimalCapacity(player.Farm, game, false);
            var followUp = BuildingController.ApplyEffect(game, player, BuildingType, fieldId, mm);
            return followUp == null ? AnswerResult.Finished : StartChild(followUp, game, player, mm);
        }
    }
}
