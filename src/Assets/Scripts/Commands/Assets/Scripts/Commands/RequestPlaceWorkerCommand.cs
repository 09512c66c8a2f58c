/*
 * Places the player's worker on the action field of a given ActionFieldType. Networked games send
 * the request through the game hub; local ones resolve at once. The returned promise settles from
 * the hub's Done or Fail callbacks, while the worker is displayed as soon as the request has been
 * issued.
 */
using ddNet.Logic.ABV.Messages.Signals.ToServer;
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands.Assets.Scripts.Commands
{
    public class RequestPlaceWorkerCommand : ICommand
    {
        private Guid playerID;
        private RequestPlaceWorkerSignal signal;

        public RequestPlaceWorkerCommand(Guid playerid, ActionFieldType targetField)
        {
            signal = new RequestPlaceWorkerSignal
            {
                GameId = GameHolder.Instance.CurrentGameGuid
            };

            this.playerID = playerid;

            this.signal.ActionFieldType = targetField;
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
                    MessageManager.GameHub.RequestPlaceWorker(signal)
                        .Done(reply =>
                        { def.Resolve(); })
                        .Fail(reply =>
                        {
                            def.Reject();});
                }
                else
                {
                    def.Resolve();
                }

                // An exception from reading the game data, from calling the hub or from this
                // display is caught below and passed to Reject.
                MessageManager.Instance.DisplayPlaceWorker(this.playerID, signal.ActionFieldType, false);
            }
            catch (Exception e)
            {
                def.Reject(e);
            }

            return def.Promise();
        }
    }
}
