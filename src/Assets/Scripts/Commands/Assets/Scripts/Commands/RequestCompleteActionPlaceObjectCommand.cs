/*
 * Asks the server to finish a place-object action on a list of target object ids and shows the
 * placement locally. The constructor assigns the list to the signal's TargetObjectIds, and Execute
 * reads it back from there for both the hub request and the display. Remote games settle the
 * returned promise from the hub's Done or Fail; local games resolve it immediately.
 */
using ddNet.Logic.ABV.Messages.Signals.ToServer;
using Promises;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Commands.Assets.Scripts.Commands
{
    public class RequestCompleteActionPlaceObjectCommand : ICommand
    {
        private Guid playerID;
        private RequestCompleteActionPlaceObjectSignal signal;

        public RequestCompleteActionPlaceObjectCommand(Guid playerId, List<int> targetObjectIds)
        {
            signal = new RequestCompleteActionPlaceObjectSignal
            {
                GameId = GameHolder.Instance.CurrentGameGuid
            };

            this.playerID = playerId;

            this.signal.TargetObjectIds = targetObjectIds;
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
                    MessageManager.GameHub.RequestCompleteActionPlaceObject(signal)
                        .Done(reply =>
                        { def.Resolve(); })
                        .Fail(reply =>
                        { def.Reject(); });
                }
                else
                {
                    def.Resolve();
                }

                // Runs for local and remote games alike, right after the request is issued rather
                // than after its reply.
                MessageManager.Instance.DisplayCompleteActionPlaceObject(this.playerID, this.signal.TargetObjectIds, false);
            }
            catch (Exception e)
            {
                def.Reject(e);
            }

            return def.Promise();
        }
    }
}
