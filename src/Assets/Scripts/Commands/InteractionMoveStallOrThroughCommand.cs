/*
 * Starts the move-stall interaction on the screen manager for one player and resolves immediately.
 * There is no AI branch, so AI-controlled and human players get the same UI call, and the promise
 * does not wait for the interaction to finish.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class InteractionMoveStallOrThroughCommand : ICommand
    {
        Guid playerId;

        public InteractionMoveStallOrThroughCommand(Guid playerId)
        {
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
                zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InteractionMoveStallOrThrough(playerId);        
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
