/*
 * Command holding a player id and an earned score value. Execute resolves the returned promise at
 * once, so the command finishes immediately with nothing shown.
 */
using System;

using Promises;

namespace Assets.Scripts.Commands
{
    public class DisplayPlayerEarnScorePerNeighbourFieldWithBuildingCommand : ICommand
    {
        private Guid playerId;
        private float earnedscore;

        public DisplayPlayerEarnScorePerNeighbourFieldWithBuildingCommand(Guid playerId, float earnedscore)
        {
            this.playerId = playerId;
            this.earnedscore = earnedscore;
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
