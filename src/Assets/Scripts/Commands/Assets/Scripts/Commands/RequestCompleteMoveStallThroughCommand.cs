/*
 * Sends a RequestCompleteMoveStallTrough signal for the current game, carrying a from id, a to id
 * and the IsThrough flag, then shows the move through the message manager. The constructor copies
 * its three arguments onto the signal, and Execute reads them back, so the request and the display
 * agree. Non-local games go through the game hub; local ones resolve at once.
 */
using ddNet.Logic.ABV.Messages.Signals.ToServer;
using Promises;
using System;

namespace Assets.Scripts.Commands.Assets.Scripts.Commands
{
    public class RequestCompleteMoveStallThroughCommand : ICommand
    {
        private Guid playerID;
        private RequestCompleteMoveStallTroughSignal signal;

        public RequestCompleteMoveStallThroughCommand(Guid playerId, int fromid, int toid, bool istrough)
        {
            signal = new RequestCompleteMoveStallTroughSignal
            {
                GameId = GameHolder.Instance.CurrentGameGuid
            };

            this.playerID = playerId;

            this.signal.FromId = fromid;
            this.signal.ToId = toid;
            this.signal.IsThrough = istrough;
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
                    // Only remote games contact the server. Done resolves and Fail rejects the
                    // promise returned below, which can therefore settle after Execute has
                    // returned.
                    MessageManager.GameHub.RequestCompleteMoveStallTrough(signal)
                        .Done(reply =>
                        { def.Resolve(); })
                        .Fail(reply =>
                        { def.Reject(); });
                }
                else
                {
                    def.Resolve();
                }

                MessageManager.Instance.DisplayCompleteMoveStallThrough(this.playerID, this.signal.FromId,this.signal.ToId,this.signal.IsThrough, false);
            }
            catch (Exception e)
            {
                def.Reject(e);
            }

            return def.Promise();
        }
    }
}
