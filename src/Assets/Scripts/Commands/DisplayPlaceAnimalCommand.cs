/*
 * Command that applies an animal placement to the current game data through
 * GameLogicController.PlaceAnimal and reports the outcome through a promise. The work runs
 * synchronously inside Execute, so the returned promise is already resolved, or rejected with the
 * thrown exception, by the time the caller gets it.
 */
using global::System;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using UnityEngine;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands
{
    public class DisplayPlaceAnimalCommand : ICommand
    {
        private Guid playerId;
        private int targetFarmField;
        private AnimalType animalType;
        private int amount;

        public DisplayPlaceAnimalCommand(Guid playerId, AnimalType animalType, int amount, int targetFarmField)
        {
            this.playerId = playerId;
            this.targetFarmField = targetFarmField;
            this.amount = amount;
            this.animalType = animalType;
        }

        public Promise<Exception> Execute()
        {
            var promise = new Deferred<Exception>();
            try
            {
                // The argument order differs from the constructor. Here the target field comes
                // before the amount, while the constructor takes the amount before the field.
                GameLogicController.PlaceAnimal(GameHolder.Instance.GetCurrentGameData().Data,
                    playerId,
                    animalType,
                    targetFarmField,
                    amount,
                    MessageManager.Instance
                    );
                promise.Resolve();
            }
            catch (Exception ex)
            {
                promise.Reject(ex);
            }
            return promise.Promise();
        }

        public string MessageAsString()
        {
            return String.Empty;
        }
    }
}
