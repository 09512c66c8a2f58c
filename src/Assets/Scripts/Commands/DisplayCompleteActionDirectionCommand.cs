/*
 * Command that completes a pending action with a border direction for the player, applying it
 * through GameLogicController and then redrawing the village view. Everything runs inside Execute,
 * so the promise it returns has already been resolved or rejected.
 */
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayCompleteActionDirectionCommand : ICommand
    {
        #region fields

        private Guid playerId;
        /// <summary>
        /// Passed to the game logic exactly as given to the constructor.
        /// </summary>
        private BorderDirection targetDirection;

        #endregion fields

        #region constructors

        public DisplayCompleteActionDirectionCommand(Guid playerId, BorderDirection targetDirection)
        {
            this.playerId = playerId;
            this.targetDirection = targetDirection;
        }

        #endregion constructors

        #region methods

        public string MessageAsString()
        {
            return string.Empty;
        }

        #endregion methods
        /// <summary>
        /// The refresh happens only after the logic call returns, so the view shows the state with
        /// the direction applied.
        /// </summary>
        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                GameLogicController.CompleteActionChooseDirection(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, playerId, targetDirection, MessageManager.Instance);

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
