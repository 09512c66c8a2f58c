using ddNet.Logic.ABV.Controllers;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// One more worker for the player from the next round on (WorkerPerRound), reported with
    /// DisplayAddActionTimeActionToPlayer.
    /// </summary>
    public class AddWorkerAction : ActionBase
    {
        public AddWorkerAction()
        {
            ActionType = ActionType.AddWorker;
        }

        internal override bool Run(Game game, Player player, IABVMessageManager mm)
        {
            player.WorkerPerRound++;
            mm.DisplayAddActionTimeActionToPlayer(player.Id, this);
            return true;
        }
    }
}
