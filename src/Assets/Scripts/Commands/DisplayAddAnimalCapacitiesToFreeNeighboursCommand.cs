using System;
using System.Collections.Generic;
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Redraws one player's animal display after animal capacities change on that player's farm.
    /// Execute reads the player from the current game data and uses the screen's Guid-to-side map
    /// to choose which HUD panel and play area to update. It resolves as soon as both updates
    /// return.
    /// </summary>
    public class DisplayAddAnimalCapacitiesToFreeNeighboursCommand: ICommand
    {

        private Guid playerId;
        private Dictionary<int, Dictionary<AnimalType, int>> changedFarmFields;

        public DisplayAddAnimalCapacitiesToFreeNeighboursCommand(Guid playerId, Dictionary<int, Dictionary<AnimalType, int>> fields)
        {
            this.playerId = playerId;
            this.changedFarmFields = fields;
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
                // Throws, and so rejects the promise, if the id is not in Players.
                var player = GameHolder._.GetCurrentGameData().Data.Players[playerId];
                // Only the left side is tested: any other direction, and not just right, takes the
                // right-hand panel and play area.
                if (MainGameScreenManager._.GuidToDirection[playerId] == BorderDirection.Left)
                {
                    // The HUD info panel is given the player model, while the play area refreshes
                    // without arguments.
                    MainGameScreenManager._.LeftPlayerInfos.UpdateAnimals(player);
                    MainGameScreenManager._.LeftPlayArea.UpdateAnimals();
                }
                else
                {
                    MainGameScreenManager._.RightPlayerInfos.UpdateAnimals(player);
                    MainGameScreenManager._.RightPlayArea.UpdateAnimals();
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
