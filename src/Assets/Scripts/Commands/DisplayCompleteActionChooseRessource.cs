/*
 * Command that completes a pending action with a resource choice: GameLogicController updates the
 * current game data for the player, then the village view is redrawn from that data. Execute
 * settles its promise before returning and waits on no animation.
 */
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayCompleteActionChooseRessource : ICommand
    {
        #region fields

        private Guid playerId;
        private RessourceType ressourceType;

        #endregion fields

        #region constructors

        public DisplayCompleteActionChooseRessource(Guid playerId, RessourceType ressourceType)
        {
            this.playerId = playerId;
            this.ressourceType = ressourceType;
        }

        #endregion constructors

        #region methods

        public string MessageAsString()
        {
            return string.Empty;
        }

        #endregion methods
        /// <summary>
        /// A throw from either call lands in the catch, which rejects the promise with that
        /// exception instead of letting it reach the caller.
        /// </summary>
        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                GameLogicController.CompleteActionChooseRessource(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, playerId, ressourceType, MessageManager.Instance);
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
