/*
 * Command that ends the player's turn through GameLogicController, redraws the village view, and
 * then clears the additional-action UI and hides the animal zones. The promise is settled before
 * Execute returns.
 */
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayEndTurnCommand : ICommand
    {
        #region fields

        private Guid playerId;

        #endregion fields

        #region constructors

        public DisplayEndTurnCommand(Guid playerId)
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
                GameLogicController.EndTurn(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, playerId, MessageManager.Instance);

                DorfManager.Instance.UpdateInfo(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data);

                // UI cleanup comes after the logic and refresh here, the reverse of the end-action
                // command; if either earlier call throws, the panels are left as they were.
                AdditionalActionsManager._.Clear();
                AnimalZoneManager._.HideAll();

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
