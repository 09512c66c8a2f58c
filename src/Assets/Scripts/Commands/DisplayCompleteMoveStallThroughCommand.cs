/*
 * Command that applies the move from position fromId to toId for the given player to the current
 * game data through GameLogicController. Unlike the other action-completion commands here, it does
 * not redraw the village view afterwards. The promise is settled before Execute returns.
 */
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayCompleteMoveStallThroughCommand : ICommand
    {
        #region fields

        /// <summary>
        /// All four values go to the logic call in the same order they were given to the
        /// constructor.
        /// </summary>
        private Guid fromPlayer;
        private int fromId;
        private int toId;
        private bool isTrough;

        #endregion fields

        #region constructors

        public DisplayCompleteMoveStallThroughCommand(Guid fromPlayer, int fromId, int toId, bool isTrough)
        {
            this.fromPlayer = fromPlayer;
            this.fromId = fromId;
            this.toId = toId;
            this.isTrough = isTrough;
        }

        #endregion constructors

        #region methods

        public string MessageAsString()
        {
            return string.Empty;
        }

        #endregion methods
        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                GameLogicController.CompleteActionMoveStallTrough(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, fromPlayer, fromId, toId, isTrough, MessageManager.Instance);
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
