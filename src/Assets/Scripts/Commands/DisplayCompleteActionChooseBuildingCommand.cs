/*
 * Command that hands a player's chosen building type to GameLogicController for the pending action
 * and then redraws the village view. The work is synchronous, so the returned promise is already
 * resolved, or rejected with whatever either call threw.
 */
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayCompleteActionChooseBuildingCommand : ICommand
    {
        #region fields

        private Guid playerId;
        private BuildingType targetBuildingType;

        #endregion fields

        #region constructors

        public DisplayCompleteActionChooseBuildingCommand(Guid playerId, BuildingType targetBuildingType)
        {
            this.playerId = playerId;
            this.targetBuildingType = targetBuildingType;
        }

        #endregion constructors

        #region methods

        public string MessageAsString()
        {
            return string.Empty;
        }

        #endregion methods
        /// <summary>
        /// MessageManager.Instance goes to the logic call together with the current game data, the
        /// player and the building type; the village refresh runs only if that call returns without
        /// throwing.
        /// </summary>
        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                GameLogicController.CompleteActionChooseBuilding(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, playerId, targetBuildingType, MessageManager.Instance);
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
