/*
 * Command holding a player's chosen animal type and amount. Execute resolves the returned promise
 * immediately, so the command completes at once and changes nothing on screen.
 */
using System;
using ddNet.Logic.ABV.Model;
using Promises;

namespace Assets.Scripts.Commands
{
    public class DisplayPlayerEarnChosenAnimalCommand : ICommand
    {
        private Guid playerId;
        private AnimalType chosenAnimal;
        private int amount;

        public DisplayPlayerEarnChosenAnimalCommand(AnimalType chosenAnimal, Guid playerId, int amount)
        {
            this.playerId = playerId;
            this.chosenAnimal = chosenAnimal;
            this.amount = amount;
        }

        public string MessageAsString()
        {
            return String.Empty;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                def.Resolve();
            }
            catch (Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }
    }
}
