using ddNet.Logic.ABV.Controllers;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// Expanding the farm by a column of three fields on the chosen side (Left or Right), one of
    /// the game's expansions left (EarnFarmFieldsLeft). Answered with the direction, or "done" to
    /// leave the farm as it is; nothing is asked when no expansion is left.
    /// </summary>
    public class EarnFarmFieldsAction : ActionBase
    {
        public EarnFarmFieldsAction()
        {
            ActionType = ActionType.EarnFarmFields;
        }

        internal override bool Run(Game game, Player player, IABVMessageManager mm)
        {
            if (game.EarnFarmFieldsLeft <= 0)
            {
                return true;
            }
            return Open(game, player, ReplyType.Direction, mm);
        }

        internal override void Ask(Game game, Player player, IABVMessageManager mm)
        {
            mm.InteractionEarnFarmFields(player.Id);
        }

        internal override AnswerResult ChooseDirection(Game game, Player player, BorderDirection direction, IABVMessageManager mm)
        {
            if ((direction != BorderDirection.Left && direction != BorderDirection.Right) || game.EarnFarmFieldsLeft <= 0)
            {
                return AnswerResult.Refused;
            }
            var farm = player.Farm;
            var outer = farm.FirstTopField();
            for (var next = outer.Neighbour(farm, direction); next != null; next = next.Neighbour(farm, direction))
            {
                outer = next;
            }
            var column = FarmController.AddColumn(game, farm, outer, direction);
            game.EarnFarmFieldsLeft--;
            mm.DisplayPlayerEarnFarmFieldsAction(player.Id, direction, column.Id);
            FarmController.RecalculateAnimalCapacity(farm, game, false);
            return AnswerResult.Finished;
        }

        internal override AnswerResult Done(Game game, Player player, IABVMessageManager mm)
        {
            return AnswerResult.Finished;
        }
    }
}
