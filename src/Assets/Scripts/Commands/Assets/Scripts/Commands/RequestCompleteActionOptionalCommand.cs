/*
 * Requests completion of an optional action with a yes/no answer for the current game. The
 * constructor stores the answer on the signal, and Execute reads it back from there, so the server
 * request and the local display carry the same value. Networked games go through the game hub;
 * local games resolve at once.
 */
using ddNet.Logic.ABV.Messages.Signals.ToServer;
using Promises;
using System;

namespace Assets.Scripts.Commands.Assets.Scripts.Commands
{
    public class RequestCompleteActionOptionalCommand : ICommand
    {
        private Guid playerID;
        private RequestCompleteActionOptionalSignal signal;

        public RequestCompleteActionOptionalCommand(Guid playerId, bool answer)
        {
            signal = new RequestCompleteActionOptionalSignal
            {
                GameId = GameHolder.Instance.CurrentGameGuid
            };

            this.playerID = playerId;

            this.signal.Answer = answer;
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
                    // The Fail callback calls Reject with no argument, so a server failure rejects
                    // without the exception object that the catch below passes on.
                    MessageManager.GameHub.RequestCompleteActionOptional(signal)
                        .Done(s =>
                        { def.Resolve(); })
                        .Fail(s =>
                        { def.Reject(); });
                }
                else
                {
                    def.Resolve();
                }

                MessageManager.Instance.DisplayCompleteActionOptional(this.playerID, this.signal.Answer, false);
            }
            catch (Exception e)
            {
                def.Reject(e);
            }

            return def.Promise();
        }
    }
}
