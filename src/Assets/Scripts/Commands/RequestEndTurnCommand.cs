/*
 * Ends the player's turn. It sends a RequestEndTurnSignal, tagged with the game current at
 * construction, to the game hub when the game read at Execute time is not local. It then displays
 * the turn end locally. Done and Fail from the hub resolve or reject the returned promise; a local
 * game resolves it before the display runs.
 */
using ddNet.Logic.ABV.Messages.Signals.ToServer;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class RequestEndTurnCommand : ICommand
    {
        private Guid playerId;
        private RequestEndTurnSignal signal;

        public RequestEndTurnCommand(Guid playerId)
        {
            signal = new RequestEndTurnSignal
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
                    MessageManager.GameHub.RequestEndTurn(signal)
                        .Done(reply =>
                        { def.Resolve(); })
                        .Fail(reply =>
                        { def.Reject();});
                }
                else
                {
                    def.Resolve();
                }

                // Does not wait on the hub, and a Fail reply does not undo it.
                MessageManager.Instance.DisplayEndTurn(this.playerId, false);
            }
            catch (Exception e)
            {
                def.Reject(e);
            }

            return def.Promise();
        }
    }
}
