/*
 * Command that asks the main game screen to add the given border indices to a player's farm
 * display. The promise is settled before Execute returns. The list is kept by reference, so
 * changes the caller makes to it before Execute runs are seen here.
 */
using System;
using System.Collections.Generic;
using ddNet.Logic.ABV.Controllers;
using Promises;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands
{
    public class DisplayPlaceBorderCommand : ICommand
    {
        private Guid playerId;
        private List<int> selectedBorders;

        public DisplayPlaceBorderCommand(Guid playerId, List<int> selectedBorders)
        {
            this.playerId = playerId;
            this.selectedBorders = selectedBorders;
        }

        public string MessageAsString()
        {
            return String.Empty;
        }

        public Promise<Exception> Execute()
        {
            var promise = new Deferred<Exception>();
            try
            {
                // An exception from the screen manager rejects the promise instead of propagating
                // to the caller.
                MainGameScreenManager.Instance.AddBordersToField(playerId, selectedBorders);
                promise.Resolve();
            }
            catch(Exception ex)
            {
                promise.Reject(ex);
            }
            return promise.Promise();
        }
    }
}
