/*
 * A turn-ended command with nothing to display. Execute resolves its promise at once, so anything
 * chained on it runs immediately, and MessageAsString returns an empty string.
 */
using ddNet.Logic.ABV.Controllers;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayTurnEnded : ICommand
    {
        public DisplayTurnEnded()
        {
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
                def.Resolve();
            }
            catch (Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }
    }
}
