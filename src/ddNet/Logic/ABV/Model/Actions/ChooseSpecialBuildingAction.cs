using ddNet.Logic.ABV.Controllers;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// The special-building fields: the player chooses one of the special buildings still to be
    /// had that they can build now (InteractionChooseSpecialBuilding, answered with
    /// CompleteActionChooseBuilding), then its build action from the building table runs.
    /// </summary>
    public class ChooseSpecialBuildingAction : ActionBase
    {
        public ChooseSpecialBuildingAction()
        {
            ActionType = ActionType.ChooseSpecialBuilding;
        }

        internal override bool Run(Game game, Player player, IABVMessageManager mm)
        {
            return Open(game, player, ReplyType.Building, mm);
        }

        internal override void Ask(Game game, Player player, IABVMessageManager mm)
        {
            mm.InteractionChooseSpecialBuilding(PreconditionController.BuildableBuildings(game, player), player.Id);
        }

        internal override AnswerResult ChooseBuilding(Game game, Player player, BuildingType building, IABVMessageManager mm)
        {
            if (!PreconditionController.BuildableBuildings(game, player).Contains(building))
            {
                return AnswerResult.Refused;
            }
            mm.DisplayChooseSpecialBuilding(building, player.Id);
            return StartChild(BuildingController.CreateBuildAction(game, building), game, player, mm);
        }
    }
}
