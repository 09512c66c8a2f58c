/*
 * Command that enables the end-turn controls for a player, but only when that player is one of the
 * current game's local players. For any other player it changes nothing and still resolves.
 */
using System;
using ddNet.Logic.ABV.Model;
using Promises;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands
{
    public class DisplayPlayerControlsCommand : ICommand
    {
        private Guid PlayerId;

        public DisplayPlayerControlsCommand(Guid playerId)
        {
            this.PlayerId = playerId;
        }

        public string MessageAsString()
        {
            return String.Empty;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                // The animal zone is refreshed with this player's data first. Then the end-turn
                // button is shown and tagged with PlayerId, so the button carries the id of the
                // player whose turn it ends.
                if (GameHolder.Instance.GetCurrentGameData().LocalPlayers.Contains(PlayerId))
                {
                    AnimalZoneManager.Instance.UpdateInfo(GameHolder.Instance.GetCurrentGameData().Data.Players[PlayerId]);
                    MainGameScreenManager.Instance.EndTurnButton.gameObject.SetActive(true);
                    MainGameScreenManager.Instance.EndTurnButton.PlayerId = PlayerId;
                }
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
