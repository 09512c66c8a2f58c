/*
 * Lets a player earn a farm field, either through the AI for an AI-controlled player or through
 * the screen manager's interaction. On the human path the promise resolves only when the
 * interaction's promise completes. On the AI path it resolves right after the AI call returns.
 */
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using Promises;
using System;
using System.Linq;

namespace Assets.Scripts.Commands
{
    public class InteractionEarnFarmFieldsCommand : ICommand
    {
        Guid playerId;

        public InteractionEarnFarmFieldsCommand(Guid playerId)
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
                var game = GameHolder.Instance.GetCurrentGameData();
                // AI control: an AI player in a local game, or a local player while AlwaysAI is
                // set.
                if ((game.IsLocal && game.AiPlayers.Contains(playerId)) || (AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(playerId)))
                {
                    // Player one uses AI slot 0, and any other id uses slot 1.
                    var playerno = (playerId == game.Data.PlayerOneID) ? 0 : 1;
                    AIHolder.Instance.SelectedAI(playerno).AI.
                        DoEarnFarmField(GameHolder.Instance.GetCurrentGameData().Data, GameHolder.Instance.GetCurrentGameData().Data.Players[playerId], MessageManager.Instance);
                    def.Resolve();
                }
                else
                {
                    // Resolving inside Done keeps chained work from running before the field
                    // interaction's promise completes.
                    zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InteractionEarnFarmField(playerId).Done(() =>
                    {
                        def.Resolve();
                    });
                }               
            }
            catch (Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }
    }
}
