/*
 * Asks the server to remove Amount animals of one AnimalType from the farm field numbered
 * TargetFarmField, and shows the removal locally. Unlike the placement commands, it does not call
 * the hub directly for a non-local game. It schedules the call through Run.After with 0.1 while
 * the display runs at once, so the removal is shown before the request is sent.
 */
using ddNet.Logic.ABV;
using ddNet.Logic.ABV.Messages.Signals.ToServer;
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands.Assets.Scripts.Commands
{
    public class RequestRemoveAnimalCommand : ICommand
    {
        private Guid playerID;
        private RequestRemoveAnimalSignal signal;
        public RequestRemoveAnimalCommand(Guid playerId, AnimalType animaltype, int amount, int targetFarmField)
        {
            signal = new RequestRemoveAnimalSignal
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
                    // When the scheduled lambda runs after the delay, it is outside this try
                    // block, so an exception thrown while calling the hub is not handled by the
                    // catch below.
                    Run.After(0.1f, () =>
                        MessageManager.GameHub.RequestRemoveAnimal(signal)
                        .Done(reply =>
                        { def.Resolve(); })
                        .Fail(reply =>
                        { def.Reject();}));
                }
                else
                {
                    def.Resolve();
                }

                MessageManager.Instance.DisplayRemoveAnimal(this.playerID, signal.AnimalType, signal.Amount, signal.TargetFarmField, false);
            }
            catch (Exception e)
            {
                def.Reject(e);
            }

            return def.Promise();
        }
    }
}
