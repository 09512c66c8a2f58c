/*
 * Command that shows a newly placed building. It looks up the farm field object for the stored
 * index in the current game data and hands it to the main game screen. It then refreshes the
 * village display from the same data. Both steps run synchronously, so the promise is settled
 * before Execute returns.
 */
using System;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using Promises;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands
{
    public class DisplayPlaceBuildingCommand : ICommand
    {
        private Guid playerId;
        private BuildingType buildingType;
        private int selectedFarmField;

        public DisplayPlaceBuildingCommand(BuildingType buildingType, Guid playerId, int selectedFarmField)
        {
            this.playerId = playerId;
            this.buildingType = buildingType;
            this.selectedFarmField = selectedFarmField;
        }

        public string MessageAsString()
        {
            return String.Empty;
        }

        public Promise<Exception> Execute()
        {
            var promise = new Deferred<Exception>();
            try
            {
                // If either the player lookup or the field lookup throws, the promise is rejected
                // and the village refresh on the next line is skipped.
                MainGameScreenManager.Instance.AddBuildingToField(playerId, GameHolder.Instance.GetCurrentGameData().Data.Players[playerId].Farm.FarmFields[selectedFarmField], buildingType);
                DorfManager.Instance.UpdateInfo(GameHolder.Instance.GetCurrentGameData().Data);
                promise.Resolve();
            }
            catch(Exception ex)
            {
                promise.Reject(ex);
            }
            return promise.Promise();
        }
    }
}
