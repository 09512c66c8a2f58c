/*
 * Tells the server which resource type a player chose to complete an action, then shows the choice
 * on screen. The signal is built in the constructor with the game id current at that time and the
 * chosen resource type. Execute bypasses the hub in local games and resolves immediately. In
 * online games the promise follows the hub call: success resolves it and failure rejects it
 * without an exception, while the on-screen display runs without waiting for that reply.
 */
namespace Assets.Scripts.Commands.Assets.Scripts.Commands
{
    using System;
    using ddNet.Logic.ABV.Messages.Signals.ToServer;
    using ddNet.Logic.ABV.Model;
    using Promises;

    public class RequestCompleteActionChooseRessource : ICommand
    {
        private Guid playerID;

        private RequestCompleteActionChooseRessourceSignal signal;

        public RequestCompleteActionChooseRessource(Guid playerId, RessourceType RessourceType)
        {
            // The game id is fixed at construction, so build the command only after the intended
            // game has become current.
            this.signal = new RequestCompleteActionChooseRessourceSignal { GameId = GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid };
            this.playerID = playerId;
            this.signal.RessourceType = RessourceType;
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
                // Local games resolve without a network round trip; everything else goes through
                // the game hub.
                if (!GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().IsLocal)
                {
                    MessageManager.GameHub.RequestCompleteActionChooseRessource(this.signal)
                        .Done(
                            reply =>
                                {
                                    deferred.Resolve();
                                })
                        .Fail(reply =>
                            {
                                deferred.Reject();
                            });
                }
                else
                {
                    deferred.Resolve();
                }

                // Called in both branches right after the request goes out, so the screen reflects
                // the choice before the server answers.
                MessageManager.Instance.DisplayCompleteActionChooseRessource(this.playerID, this.signal.RessourceType, false);
            }
            catch (Exception ex)
            {
                // A thrown exception rejects the promise with that exception instead of escaping
                // Execute.
                deferred.Reject(ex);
            }

            return deferred.Promise();
        }
    }
}
