/*
 * Command holding a player id and a score-per-resource value. Execute resolves the returned
 * promise immediately, so the command completes synchronously without changing the display.
 */
using System;

using Promises;


namespace Assets.Scripts.Commands
{

    public class DisplayPlayerEarnScorePerRessourceCommand : ICommand
    {
        private Guid playerId;
        private float scorePerRessource;

        public DisplayPlayerEarnScorePerRessourceCommand(Guid playerId, float scorePerRessource)
        {
            this.playerId = playerId;
            this.scorePerRessource = scorePerRessource;
        }

        public string MessageAsString()
        {
            return String.Empty;
        }

        public Promise<Exception> Execute()
        {
            var promise = new Deferred<Exception>();
            try
            {
                promise.Resolve();
            }
            catch(Exception ex)
            {
               promise.Reject(ex);
            }
            return promise.Promise();
        }
    }
}
