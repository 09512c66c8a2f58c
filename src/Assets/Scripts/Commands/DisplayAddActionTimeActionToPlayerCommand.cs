using System;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Holds a player id and an action for the command queue. Its Execute leaves the screen and
    /// game data untouched and returns a promise that is already resolved, so the queue moves
    /// straight on to the next command.
    /// </summary>
    public class DisplayAddActionTimeActionToPlayerCommand: ICommand
    {

        private Guid playerId;
        private IAction newAction;

        public DisplayAddActionTimeActionToPlayerCommand(Guid playerId, IAction newAction)
        {
            this.playerId = playerId;
            this.newAction = newAction;
        }
        public string MessageAsString()
        {
            return string.Empty;
        }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();

            try
            {
                // Resolves at once; the catch below is reached only if Resolve itself throws.
                def.Resolve();
            }
            catch (Exception e)
            {
                def.Reject(e);
            }

            return def.Promise();
        }
    }
}
