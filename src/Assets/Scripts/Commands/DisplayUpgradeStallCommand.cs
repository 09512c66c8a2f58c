/*
 * Shows a building of one type on several of a player's farm fields. Execute looks up each
 * selected field index in that player's farm from the current game data, hands the field to the
 * screen manager, and then resolves.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using Promises;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Commands
{
    public class DisplayUpgradeStallCommand : ICommand
    {
        Guid playerId;
        List<int> selectedFarmField;
        BuildingType buildingType;

        public DisplayUpgradeStallCommand(BuildingType buildingType, Guid playerId, List<int> selectedFarmField)
        {
            this.buildingType = buildingType;
            this.playerId = playerId;
            this.selectedFarmField = selectedFarmField;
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
                // An empty list adds nothing and still resolves. If a lookup throws, the fields
                // already handled keep their building, the rest are skipped, and the promise
                // rejects.
                foreach (var s in selectedFarmField)
                {
                    zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.
                        AddBuildingToField(playerId, GameHolder.Instance.GetCurrentGameData().Data.
                        Players[playerId].Farm.FarmFields[s], buildingType, false);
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
