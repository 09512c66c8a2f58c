/*
 * Asks a player to pay an amount of wood or stone. An AI-controlled player pays through the
 * selected AI's DoPayRessource, which is given the amount. Otherwise the screen manager opens the
 * payment interaction for the active action field. Either way the promise resolves right after the
 * call returns.
 */
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using Promises;
using System;
using System.Linq;

namespace Assets.Scripts.Commands
{
    public class InteractionPayWoodStoneCommand : ICommand
    {
        /// <summary>
        /// Used only by the human path. The AI call receives the amount but not the field.
        /// </summary>
        ActionFieldType activeActionField;
        Guid playerId;
        int amount;

        public InteractionPayWoodStoneCommand(int amount, Guid playerId, ActionFieldType activeActionField)
        {
            this.activeActionField = activeActionField;
            this.playerId = playerId;
            this.amount = amount;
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
                var game = GameHolder.Instance.GetCurrentGameData();
                // AI control: an AI player in a local game, or any local player while AlwaysAI is
                // set.
                if ((game.IsLocal && game.AiPlayers.Contains(playerId)) || (AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(playerId)))
                {
                    // Slot 0 for player one, and 1 for any other id.
                    var playerno = (playerId == game.Data.PlayerOneID) ? 0 : 1;
                    AIHolder.Instance.SelectedAI(playerno).AI.
                        DoPayRessource(GameHolder.Instance.GetCurrentGameData().Data, GameHolder.Instance.GetCurrentGameData().Data.Players[playerId], amount, MessageManager.Instance);
                }
                else
                {
                    // The promise does not wait for the player to finish paying.
                    zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InteractionPayWoodOrStone(activeActionField, playerId, amount);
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
