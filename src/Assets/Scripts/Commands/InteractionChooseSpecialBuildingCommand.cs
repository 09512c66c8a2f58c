/*
 * Asks a player to choose a special building. If the AI controls that player, the selected AI
 * picks directly using the current game data. Otherwise the screen manager shows the available
 * buildings. The promise resolves as soon as either call returns, without waiting for the choice
 * itself.
 */
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using Promises;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Commands
{
    public class InteractionChooseSpecialBuildingCommand : ICommand
    {
        Guid playerId;
        List<BuildingType> availableBuildings;

        public InteractionChooseSpecialBuildingCommand(List<BuildingType> availableBuildings, Guid playerId)
        {
            this.availableBuildings = availableBuildings;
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
                // AI control means an AI player in a local game, or any local player while
                // AlwaysAI is on.
                if ((game.IsLocal && game.AiPlayers.Contains(playerId)) || (AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(playerId)))
                {
                    // Player one maps to AI slot 0, and every other id maps to 1.
                    var playerno = (playerId == game.Data.PlayerOneID) ? 0 : 1;
                    AIHolder.Instance.SelectedAI(playerno).AI.
                        DoChooseSpecialBuilding(GameHolder.Instance.GetCurrentGameData().Data, GameHolder.Instance.GetCurrentGameData().Data.Players[playerId], MessageManager.Instance);
                }
                else
                {
                    // availableBuildings is used only here. The AI branch receives only the game
                    // data and the player.
                    zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InteractionChooseSpecialBuilding(playerId, availableBuildings);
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
