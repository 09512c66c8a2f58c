/*
 * Asks the server to place Amount animals of one AnimalType on the farm field numbered
 * TargetFarmField, then shows the placement locally. The constructor writes these values onto a
 * signal tied to the game current at that moment. Execute reads IsLocal from the game current when
 * it runs. It sends the signal to the game hub only for non-local games and resolves immediately
 * otherwise.
 */
using ddNet.Logic.ABV.Messages.Signals.ToServer;
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands.Assets.Scripts.Commands
{
    public class RequestPlaceAnimalCommand : ICommand
    {
        private Guid playerID;
        private RequestPlaceAnimalSignal signal;

        public RequestPlaceAnimalCommand(Guid playerId, AnimalType animaltype, int amount, int targetFarmField)
        {
            signal = new RequestPlaceAnimalSignal
            {
                GameId = GameHolder.Instance.CurrentGameGuid
            };

            this.playerID = playerId;

            this.signal.AnimalType = animaltype;
            this.signal.Amount = amount;
            this.signal.TargetFarmField = targetFarmField;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();

            try
            {
                var isLocalGame = GameHolder.Instance.GetCurrentGameData().IsLocal;

                if (!isLocalGame)
                {
                    MessageManager.GameHub.RequestPlaceAnimal(signal)
                        .Done(reply =>
                        { def.Resolve(); })
                        .Fail(reply =>
                        { def.Reject(); });
                }
                else
                {
                    def.Resolve();
                }

                // Takes its values from the signal rather than from the constructor arguments, and
                // is called before any hub reply arrives.
                MessageManager.Instance.DisplayPlaceAnimal(this.playerID, signal.AnimalType, signal.Amount, signal.TargetFarmField, false);
            }
            catch (Exception e)
            {
                def.Reject(e);
            }

            return def.Promise();
        }
    }
}
