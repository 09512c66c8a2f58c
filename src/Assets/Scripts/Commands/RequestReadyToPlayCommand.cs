/*
 * Marks a game as ready to play by showing it through the message manager. Unlike the other
 * commands, it takes the game id directly and looks the game up in GameHolder's Games instead of
 * using the current game. It sends nothing to the game hub and resolves as soon as the display
 * returns.
 */
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class RequestReadyToPlayCommand : ICommand
    {
        private Guid gameId;

        public RequestReadyToPlayCommand(Guid gameid)
        {
            this.gameId = gameid;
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
                if (!GameHolder.Instance.Games[this.gameId].IsLocal)
                {
                    MessageManager.Instance.DisplayReadyToPlay(this.gameId);
                }
                else
                {
                    MessageManager.Instance.DisplayReadyToPlay(this.gameId);
                }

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
