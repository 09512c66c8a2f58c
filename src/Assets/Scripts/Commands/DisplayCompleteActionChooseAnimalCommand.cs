/*
 * Command that applies a player's chosen animal type to the pending action through
 * GameLogicController, then redraws the village view from the same game data. Both calls run
 * inside one try block before Execute returns, so the promise is settled by the time the caller
 * gets it.
 */
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayCompleteActionChooseAnimalCommand : ICommand
    {
        #region fields

        private Guid playerId;
        private AnimalType targetAnimalType;

        #endregion fields

        #region constructors

        public DisplayCompleteActionChooseAnimalCommand(Guid playerId, AnimalType targetAnimalType)
        {
            this.playerId = playerId;
            this.targetAnimalType = targetAnimalType;
        }

        #endregion constructors

        #region methods

        public string MessageAsString()
        {
            return string.Empty;
        }

        #endregion methods
        /// <summary>
        /// The logic call must come first so the refresh reads the changed data; if it throws, the
        /// refresh is skipped and the promise is rejected with that exception.
        /// </summary>
        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                GameLogicController.CompleteActionChooseAnimal(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, playerId, targetAnimalType, MessageManager.Instance);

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
