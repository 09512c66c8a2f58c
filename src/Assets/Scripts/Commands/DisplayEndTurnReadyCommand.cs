/*
 * Command that only redraws the village view from the current game data and settles its promise
 * before returning it.
 */
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayEndTurnReadyCommand : ICommand
    {
        #region fields

        private Guid playerId;

        #endregion fields

        #region constructors

        public DisplayEndTurnReadyCommand(Guid playerId)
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
        /// No game logic runs here, so a failure can only come from fetching the game data or from
        /// the refresh itself.
        /// </summary>
        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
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
