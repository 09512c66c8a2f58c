/*
 * Command that redraws the village view (DorfManager) from the current game data and reports the
 * outcome through a promise. Execute does all its work synchronously, so the returned promise is
 * already resolved, or rejected with the caught exception, when the caller receives it.
 */
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayChooseSpecialBuilding : ICommand
    {
        #region fields

        private Guid playerId;
        private BuildingType selectedbuilding;

        #endregion fields

        #region constructors

        public DisplayChooseSpecialBuilding(BuildingType selectedbuilding, Guid playerId)
        {
            this.playerId = playerId;
            this.selectedbuilding = selectedbuilding;
        }

        #endregion constructors

        #region methods

        /// <summary>
        /// Gives no text for this command, like each of the other commands shown here.
        /// </summary>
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
