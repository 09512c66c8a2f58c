/*
 * Run clears any pending payment and opens a placement question. PlaceObjects accepts only the
 * dwelling's field and pays the target building's cost through PayAndApply. Apply then swaps the
 * building, recalculates room and starts any follow-up effect as a child action.
 */
using System.Collections.Generic;
using ddNet.Logic.ABV.Controllers;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// Upgrading the dwelling (the field with the Wohnhuette) to BuildingType, paying the building
    /// table's cost. Answered with the dwelling's field id.
    /// </summary>
    public class UpgradeWohnhuetteAction : PayingActionBase
    {
        public BuildingType BuildingType { get; set; }

        public UpgradeWohnhuetteAction()
        {
            ActionType = ActionType.UpgradeWohnhuette;
        }

        internal override bool Run(Game game, Player player, IABVMessageManager mm)
        {
            // A leftover wood-or-stone choice would make Ask ask for payment instead of the field.
            PendingIds = null;
            return Open(game, player, ReplyType.PlaceObject, mm);
        }

        internal override void AskPlacement(Game game, Player player, IABVMessageManager mm)
        {
            mm.InteractionUpgradeWohnhuette(BuildingType.Wohnhuette, player.Id);
        }

        internal override AnswerResult PlaceObjects(Game game, Player player, List<int> ids, IABVMessageManager mm)
        {
            FarmField field;
            // The answer must be exactly one id naming a field that holds the Wohnhuette.
            if (!CountAllowed(ids, 1) || !player.Farm.FarmFields.TryGetValue(ids[0], out field) || field.Building != BuildingType.Wohnhuette)
            {
                return AnswerResult.Refused;
            }
            // PayAndApply may return Open to ask wood or stone; Apply then runs later from
            // ChooseRessource.
            return PayAndApply(game, player, ids, BuildingController.GetBuilding(game, BuildingType).Cost, mm);
        }

        internal override AnswerResult Apply(Game game, Player player, List<int> ids, IABVMessageManager mm)
        {
            BuildingController.SetBuilding(game, player, ids[0], BuildingType);
            mm.DisplayUpgradeWohnhuette(BuildingType, player.Id, ids[0]);
            FarmController.RecalculateAnimalCapacity(player.Farm, game, false);
            var followUp = BuildingController.ApplyEffect(game, player, BuildingType, ids[0], mm);
            // A follow-up action from the effect runs as a child, and its result is returned.
            return followUp == null ? AnswerResult.Finished : StartChild(followUp, game, player, mm);
        }
    }
}
