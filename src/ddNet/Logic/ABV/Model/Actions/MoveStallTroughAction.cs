using System.Linq;
using ddNet.Logic.ABV.Controllers;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// Moving one trough, or one stall (Stall, Stallung or Liegestallung), of the player's farm to
    /// another field (InteractionMoveStallOrThrough, answered with CompleteActionMoveStallTrough,
    /// or "done" to move nothing). A trough goes onto a field without one, a stall onto a free
    /// field; the field it leaves must hold no animals.
    /// </summary>
    public class MoveStallTroughAction : ActionBase
    {
        public MoveStallTroughAction()
        {
            ActionType = ActionType.MoveStallTrough;
        }

        internal override bool Run(Game game, Player player, IABVMessageManager mm)
        {
            return Open(game, player, ReplyType.MoveStallTrough, mm);
        }

        internal override void Ask(Game game, Player player, IABVMessageManager mm)
        {
            mm.InteractionMoveStallOrThrough(player.Id);
        }

        internal override AnswerResult MoveStallTrough(Game game, Player player, int fromId, int toId, bool isTrough, IABVMessageManager mm)
        {
            var fields = player.Farm.FarmFields;
            FarmField from;
            FarmField to;
            if (fromId == toId || !fields.TryGetValue(fromId, out from) || !fields.TryGetValue(toId, out to)
                || from.CurrentAnimalsPresent.Values.Any(n => n > 0))
            {
                return AnswerResult.Refused;
            }
            if (isTrough)
            {
                if (!from.FutterTrog || to.FutterTrog)
                {
                    return AnswerResult.Refused;
                }
                from.FutterTrog = false;
                to.FutterTrog = true;
            }
            else
            {
                if (!BuildingController.IsStall(from.Building) || to.Building != BuildingType.EmptyFarm)
                {
                    return AnswerResult.Refused;
                }
                var building = from.Building;
                BuildingController.SetBuilding(game, player, fromId, BuildingType.EmptyFarm);
                BuildingController.SetBuilding(game, player, toId, building);
            }
            mm.DisplayMoveStallOrThrough(player.Id, fromId, toId, isTrough);
            FarmController.RecalculateAnimalCapacity(player.Farm, game, false);
            return AnswerResult.Finished;
        }

        internal override AnswerResult Done(Game game, Player player, IABVMessageManager mm)
        {
            return AnswerResult.Finished;
        }
    }
}
