/*
 * Ends the player's current action. It builds a RequestEndActionSignal for the current game and
 * sends it through the game hub if that game is not local. It then shows the end of the action
 * through the message manager. The promise resolves on a hub Done or at once for local games, and
 * rejects on a hub Fail or a thrown exception.
 */
using ddNet.Logic.ABV.Messages.Signals.ToServer;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class RequestEndActionCommand : ICommand
    {
        private Guid playerId;
        private RequestEndActionSignal signal;

        public RequestEndActionCommand(Guid playerId)
        {
            signal = new RequestEndActionSignal
            {
                GameId = GameHolder.Instance.CurrentGameGuid
            };

            this.playerId = playerId;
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
                    MessageManager.GameHub.RequestEndAction(signal)
                        .Done(reply =>
                        { def.Resolve(); })
                        .Fail(reply =>
                        { def.Reject(); });
                }
                else
                {
                    def.Resolve();
                }

                // Called right after the request is issued, not on the hub reply.
                MessageManager.Instance.DisplayEndAction(this.playerId, false);
            }
            catch (Exception e)
            {
                def.Reject(e);
            }

            return def.Promise();
        }
    }
}
