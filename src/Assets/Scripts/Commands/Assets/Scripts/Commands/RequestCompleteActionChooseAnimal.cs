/*
 * Finishes a pending action by telling the server which animal type the player picked, then shows
 * that choice locally. The signal takes the game id that is current when the command is
 * constructed, together with the chosen animal type. Execute skips the server for local games and
 * resolves at once. For online games it follows the hub's answer, resolving on success and
 * rejecting without an exception on failure.
 */
namespace Assets.Scripts.Commands.Assets.Scripts.Commands
{
    using System;
    using ddNet.Logic.ABV.AI;
    using ddNet.Logic.ABV.Messages.Signals.ToServer;
    using ddNet.Logic.ABV.Model;
    using Promises;

    public class RequestCompleteActionChooseAnimal : ICommand
    {
        private Guid playerID;

        private RequestCompleteActionChooseAnimalSignal signal;

        public RequestCompleteActionChooseAnimal(Guid playerId, AnimalType targetAnimalType)
        {
            // GameId is read here rather than in Execute, so switching games between construction
            // and execution still sends the older id.
            this.signal = new RequestCompleteActionChooseAnimalSignal { GameId = GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid };
            this.playerID = playerId;
            this.signal.TargetAnimalType = targetAnimalType;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            var deferred = new Deferred<Exception>();

            try
            {
                // Only non-local games talk to the game hub; a local game has no server to confirm
                // the choice.
                if (!GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().IsLocal)
                {
                    MessageManager.GameHub.RequestCompleteActionChooseAnimal(this.signal)
                        .Done(
                            s =>
                                {
                                    deferred.Resolve();
                                })
                        .Fail(s =>
                            {
                                deferred.Reject();
                            });
                }
                else
                {
                    deferred.Resolve();
                }

                // Shown right after the request is issued, in both branches, not after the hub
                // confirms it.
                MessageManager.Instance.DisplayCompleteActionChooseAnimal(this.playerID, this.signal.TargetAnimalType, false);
            }
            catch (Exception ex)
            {
                // Exceptions from the game holder, the hub call or the display turn into a
                // rejected promise carrying that exception.
                deferred.Reject(ex);
            }

            return deferred.Promise();
        }
    }
}
