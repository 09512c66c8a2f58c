using System;
using ddNet.Logic.ABV.Controllers;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Passes an additional-action request through the command queue to
    /// GameLogicController.AdditionalAction, together with the current game data and the shared
    /// MessageManager. The promise resolves once that call returns. Any exception the logic throws
    /// rejects it.
    /// </summary>
    public class DisplayAdditionalActionCommand: ICommand
    {

        private Guid playerId;
        private string actionType;

        public DisplayAdditionalActionCommand(Guid playerId, string actionType)
        {
            this.playerId = playerId;
            this.actionType = actionType;
        }
        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();

            try
            {
                // actionType is handed on as a plain string, unchanged.
                GameLogicController.AdditionalAction(GameHolder.Instance.GetCurrentGameData().Data, playerId,
                    actionType, MessageManager.Instance);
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
