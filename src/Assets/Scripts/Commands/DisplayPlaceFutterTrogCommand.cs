/*
 * Command that forwards a player's selected farm field indices to the main game screen so it can
 * display a placed FutterTrog. The returned promise is settled synchronously: resolved on success,
 * or rejected with the thrown exception.
 */
using System;
using ddNet.Logic.ABV.Controllers;
using Promises;
using Assets.Scripts.GameScreen;
using System.Collections.Generic;
namespace Assets.Scripts.Commands
{
    public class DisplayPlaceFutterTrogCommand : ICommand
    {
        private Guid playerId;
        private List<int> selectedFarmField;

        public DisplayPlaceFutterTrogCommand(Guid playerId, List<int> selectedFarmField)
        {
            this.playerId = playerId;
            this.selectedFarmField = selectedFarmField;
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
                // The list is passed on as held, with no copy, so this command and the screen
                // manager share the same list object.
                MainGameScreenManager.Instance.AddFutterTrogToField(playerId, selectedFarmField);
                promise.Resolve();
            }
            catch (Exception ex)
            {
                promise.Reject(ex);
            }
            return promise.Promise();
        }
    }
}
