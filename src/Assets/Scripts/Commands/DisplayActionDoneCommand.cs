/*
 * Shows that a player has finished an action, or lets the computer take its next step when it
 * plays that side. Execute picks one of two paths from the current game data held by GameHolder,
 * then refreshes the village info panel and resolves its promise. The promise resolves as soon as
 * these calls return; any exception thrown along the way rejects it instead.
 */
using System;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Controllers;
using Promises;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    public class DisplayActionDoneCommand: ICommand
    {

        private Guid playerId;

        public DisplayActionDoneCommand(Guid playerId)
        {
            this.playerId = playerId;
        }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();

            try
            {
                var game = GameHolder.Instance.GetCurrentGameData();
                // The AI acts when the game is local and the player is one of its AI players, or
                // when AlwaysAI is set and the player is local; every other player sees the
                // action-done display.
                if ((game.IsLocal && game.AiPlayers.Contains(playerId)) ||
                    (AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(playerId)))
                {
                    // Player one maps to AI team 0, and any other id maps to team 1.
                    var team = playerId == game.Data.PlayerOneID ? 0 : 1;
                    AIHolder.Instance.SelectedAI(team).AI.DoActionDone(GameHolder.Instance.GetCurrentGameData().Data, GameHolder.Instance.GetCurrentGameData().Data.Players[playerId], MessageManager.Instance);
                }
                else
                {
                    MainGameScreenManager.Instance.DisplayActionDone(playerId);
                }
                // Runs on both paths, after the AI call or after the display.
                DorfManager.Instance.UpdateInfo(GameHolder.Instance.GetCurrentGameData().Data);

                def.Resolve();
            }
            catch (Exception e)
            {
                def.Reject(e);
            }

            return def.Promise();
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
