/*
 * Command that tells GameLogicController the player has finished the pending action, then redraws
 * the village view from the updated game data. Only the player id is needed, and the promise is
 * settled synchronously: resolved on success or rejected with the caught exception.
 */
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayCompleteActionDoneCommand : ICommand
    {
        #region fields

        private Guid playerId;

        #endregion fields

        #region constructors

        public DisplayCompleteActionDoneCommand(Guid playerId)
        {
            this.playerId = playerId;
        }

        #endregion constructors

        #region methods

        public string MessageAsString()
        {
            return string.Empty;
        }

        #endregion methods
        /// <summary>
        /// If the logic call throws, the village view is left untouched.
        /// </summary>
        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                GameLogicController.CompleteActionDone(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, playerId, MessageManager.Instance);

                DorfManager.Instance.UpdateInfo(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data);
                def.Resolve();
            }
            catch (Exception e)
            {
                def.Reject(e);
            }
            return def.Promise();
        }
    }
}
