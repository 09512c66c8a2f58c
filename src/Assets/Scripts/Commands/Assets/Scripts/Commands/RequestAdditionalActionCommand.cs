/*
 * Sends a player's request for an extra action of a given type to the game hub and shows that
 * action on screen. The constructor stamps the signal with the id of the game that is current at
 * that moment, so the command must be built while the intended game is current. Execute resolves
 * at once for local games; otherwise it resolves when the hub call succeeds and rejects, with no
 * exception, when it fails.
 */
namespace Assets.Scripts.Commands.Assets.Scripts.Commands
{
    using System;
    using ddNet.Logic.ABV.Messages.Signals.ToServer;
    using ddNet.Logic.ABV.Model;
    using Promises;

    public class RequestAdditionalActionCommand : ICommand
    {
        /// <summary>
        /// Identifies whose action is shown on screen; it is not copied into the signal.
        /// </summary>
        private Guid playerID;

        private RequestAdditionalActionSignal signal;

        public RequestAdditionalActionCommand(Guid playerId, string actionType)
        {
            this.signal = new RequestAdditionalActionSignal { GameId = GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid };
            this.playerID = playerId;
            this.signal.ActionType = actionType;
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
                if (!GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().IsLocal)
                {
                    MessageManager.GameHub.RequestAdditionalAction(this.signal)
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

                // Runs without waiting for the hub's reply and in local games too, so the action
                // appears on screen whether or not the server accepts it.
                MessageManager.Instance.DisplayAdditionalAction(this.playerID, this.signal.ActionType, false);
            }
            catch (Exception ex)
            {
                // Any exception thrown while reading game data, sending or displaying rejects the
                // promise with that exception instead of propagating to the caller.
                deferred.Reject(ex);
            }

            return deferred.Promise();
        }
    }
}
