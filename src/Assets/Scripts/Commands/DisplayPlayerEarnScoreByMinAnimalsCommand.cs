/*
 * Command holding a player id and an extra score value. Execute resolves its promise straight
 * away, so it completes with no display work and no delay.
 */
using System;

using Promises;

namespace Assets.Scripts.Commands
{
    public class DisplayPlayerEarnScoreByMinAnimalsCommand:ICommand
    {
        private Guid playerId;
        private float extrascore;

        public DisplayPlayerEarnScoreByMinAnimalsCommand(Guid playerId, float extrascore)
        {
            this.playerId = playerId;
            this.extrascore = extrascore;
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
