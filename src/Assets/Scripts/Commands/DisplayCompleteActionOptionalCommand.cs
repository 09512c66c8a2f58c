/*
 * Command that answers an optional step of the pending action with a yes or no value, applies it
 * through GameLogicController and redraws the village view. The promise is resolved or rejected
 * before Execute returns.
 */
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayCompleteActionOptionalCommand : ICommand
    {
        #region fields

        /// <summary>
        /// The player's answer, forwarded as given; true and false go through the same call, with
        /// no branching in this command.
        /// </summary>
        private bool answer;
        private Guid playerId;

        #endregion fields

        #region constructors

        public DisplayCompleteActionOptionalCommand(Guid playerId, bool answer)
        {
            this.playerId = playerId;
            this.answer = answer;
        }

        #endregion constructors

        #region methods

        public string MessageAsString()
        {
            return string.Empty;
        }

        #endregion methods
        /// <summary>
        /// Logic first, then refresh, so the view reflects the answer.
        /// </summary>
        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                GameLogicController.CompleteActionOptional(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, playerId, answer, MessageManager.Instance);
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
