/*
 * Sends a "complete action done" request for the current game and shows it locally. The
 * constructor fixes the signal's GameId from the game current at that moment. Execute then reads
 * whether the current game is local and calls the game hub only when it is not. It calls the
 * display in both cases and returns a promise that the hub reply, the local branch or a caught
 * exception settles.
 */
using ddNet.Logic.ABV.Messages.Signals.ToServer;
using Promises;
using System;

namespace Assets.Scripts.Commands.Assets.Scripts.Commands
{
    public class RequestCompleteActionDone : ICommand
    {
        private Guid playerID;
        private RequestCompleteActionDoneSignal signal;

        public RequestCompleteActionDone(Guid playerId)
        {
            signal = new RequestCompleteActionDoneSignal
            {
                GameId = GameHolder.Instance.CurrentGameGuid
            };

            this.playerID = playerId;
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
                    MessageManager.GameHub.RequestCompleteActionDone(signal)
                        .Done(reply =>
                        { def.Resolve(); })
                        .Fail(reply =>
                        { def.Reject(); });
                }
                else
                {
                    def.Resolve();
                }

                // Called without waiting for the hub reply, so a later Fail rejects the returned
                // promise but nothing here reverts what was displayed.
                MessageManager.Instance.DisplayCompleteActionDone(this.playerID, false);
            }
            catch (Exception e)
            {
                def.Reject(e);
            }

            return def.Promise();
        }
    }
}
