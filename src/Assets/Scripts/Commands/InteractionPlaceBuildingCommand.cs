/*
 * Asks a player to place a building of a given type. An AI-controlled player places it through the
 * selected AI, and the promise resolves right after. A human player gets the screen manager's
 * placement interaction, and the promise resolves when that interaction's promise completes.
 */
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using Promises;
using System;
using System.Linq;

namespace Assets.Scripts.Commands
{
    public class InteractionPlaceBuildingCommand : ICommand
    {
        Guid playerId;
        /// <summary>
        /// Only the UI path receives the building type. DoPlaceBuilding gets just the game data and
        /// the player.
        /// </summary>
        BuildingType buildingType;

        public InteractionPlaceBuildingCommand(BuildingType buildingType, Guid playerId)
        {
            this.playerId = playerId;
            this.buildingType = buildingType;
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
                // AI control holds for an AI player in a local game, or for any local player while
                // AlwaysAI is set.
                if ((game.IsLocal && game.AiPlayers.Contains(playerId)) || (AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(playerId)))
                {
                    // Player one uses AI slot 0, and any other id uses slot 1.
                    var playerno = (playerId == game.Data.PlayerOneID) ? 0 : 1;
                    AIHolder.Instance.SelectedAI(playerno).AI.
                        DoPlaceBuilding(GameHolder.Instance.GetCurrentGameData().Data, GameHolder.Instance.GetCurrentGameData().Data.Players[playerId], MessageManager.Instance);
                    def.Resolve();
                }
                else
                {
                    zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InteractionPlaceBuilding(buildingType, playerId).Done(() =>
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
