/*
 * Command that completes an object placement for the pending action by passing the chosen object
 * ids to GameLogicController, then redraws the village view. It settles its promise synchronously.
 */
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Commands
{
    public class DisplayCompleteActionPlaceObjectCommand : ICommand
    {
        #region fields

        private Guid playerId;
        /// <summary>
        /// Holds the caller's list itself, not a copy, so changes made to that list before Execute
        /// runs are what the game logic receives.
        /// </summary>
        private List<int> targetObjectIds;

        #endregion fields

        #region constructors

        public DisplayCompleteActionPlaceObjectCommand(Guid playerId, List<int> targetObjectIds)
        {
            this.playerId = playerId;
            this.targetObjectIds = targetObjectIds;
        }

        #endregion constructors

        #region methods

        public string MessageAsString()
        {
            return string.Empty;
        }

        #endregion methods
        /// <summary>
        /// The list is passed straight through without any check here; any exception the logic call
        /// throws for it rejects the promise.
        /// </summary>
        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                GameLogicController.CompleteActionPlaceObjects(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, playerId, targetObjectIds, MessageManager.Instance);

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
