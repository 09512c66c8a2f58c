/*
 * Command that shows a move from position fromId to toId for a player by passing all four values
 * to MainGameScreenManager. It resolves its promise as soon as that call returns and does not wait
 * on anything the display call starts.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayMoveStallThroughCommand : ICommand
    {
        #region fields

        private Guid fromPlayer;
        private int fromId;
        private int toId;
        private bool isTrough;

        #endregion fields

        #region constructors

        public DisplayMoveStallThroughCommand(Guid fromPlayer, int fromId, int toId, bool isTrough)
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
                // Only the screen changes here; DisplayCompleteMoveStallThroughCommand applies the
                // same move to the game data through GameLogicController.
                MainGameScreenManager._.DisplayMoveStallTrough(fromPlayer, fromId, toId, isTrough);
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
