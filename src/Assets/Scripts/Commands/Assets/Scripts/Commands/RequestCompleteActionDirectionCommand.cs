/*
 * Sends the border direction a player chose to finish an action and mirrors that choice on screen.
 * The constructor captures the current game's id and the direction on the signal and keeps the
 * player id for the display. Execute contacts the game hub only when the current game is not
 * local; it resolves on hub success and rejects without an exception on hub failure. Local games
 * resolve at once, and the display runs in either case.
 */
namespace Assets.Scripts.Commands.Assets.Scripts.Commands
{
    using System;
    using ddNet.Logic.ABV.Messages.Signals.ToServer;
    using ddNet.Logic.ABV.Model;
    using Promises;

    public class RequestCompleteActionDirectionCommand : ICommand
    {
        private Guid playerID;

        private RequestCompleteActionDirectionSignal signal;

        public RequestCompleteActionDirectionCommand(Guid playerId, BorderDirection borderDirection)
        {
            // Reads CurrentGameGuid at construction time, not when Execute runs.
            this.signal = new RequestCompleteActionDirectionSignal { GameId = GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid };
            this.playerID = playerId;
            this.signal.BorderDirection = borderDirection;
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
                // The IsLocal check is made during Execute, against whatever game is current then.
                if (!GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().IsLocal)
                {
                    MessageManager.GameHub.RequestCompleteActionDirection(this.signal)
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

                // Runs directly after the request is issued rather than inside Done, so the
                // direction is shown even if the hub later rejects it.
                MessageManager.Instance.DisplayCompleteActionDirection(this.playerID, this.signal.BorderDirection, false);
            }
            catch (Exception ex)
            {
                // Exceptions thrown here reject the promise with the exception itself, unlike a
                // hub failure, which rejects with none.
                deferred.Reject(ex);
            }

            return deferred.Promise();
        }
    }
}
