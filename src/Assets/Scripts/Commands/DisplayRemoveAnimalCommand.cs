/*
 * Wraps the removal of animals from one of a player's farm fields as a command. The constructor
 * captures the parameters, and Execute applies them to the current game's data through
 * GameLogicController. Success or a thrown exception is reported through a promise that is already
 * settled when it is returned.
 */
using System;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;

namespace Assets.Scripts.Commands {
    public class DisplayRemoveAnimalCommand : ICommand {
        private readonly Guid playerId;
        private readonly int targetFarmField;
        private readonly AnimalType animalType;
        private readonly int amount;

        public DisplayRemoveAnimalCommand(Guid playerId, AnimalType animalType, int amount, int targetFarmField) {
            this.playerId = playerId;
            this.targetFarmField = targetFarmField;
            this.amount = amount;
            this.animalType = animalType;
        }

        public string MessageAsString() {
            return string.Empty;
        }

        public Promise<Exception> Execute() {
            var p = new Deferred<Exception>();
            try {
                // The argument order differs from the constructor's: the farm field comes before
                // the amount here, so these two ints must not be swapped.
                GameLogicController.RemoveAnimal(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, playerId, animalType, targetFarmField, amount, MessageManager.Instance);
                p.Resolve();
            } catch (Exception e) {
                p.Reject(e);
            }
            return p.Promise();
        }
    }
}
