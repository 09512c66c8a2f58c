/*
 * Command that ends the player's current action. It clears the additional-action UI, hides the
 * animal zones, lets GameLogicController end the action, and then redraws the village view. All
 * steps run synchronously before the promise is returned.
 */
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayEndActionCommand : ICommand
    {
        #region fields

        private Guid playerId;

        #endregion fields

        #region constructors

        public DisplayEndActionCommand(Guid playerId)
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
        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                // The UI is cleared before the logic call, so if EndAction throws, the panels stay
                // cleared and the promise is rejected.
                AdditionalActionsManager._.Clear();
                AnimalZoneManager._.HideAll();
                GameLogicController.EndAction(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, playerId, MessageManager.Instance);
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
