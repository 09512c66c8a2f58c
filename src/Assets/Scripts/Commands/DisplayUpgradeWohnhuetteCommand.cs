/*
 * Single-field counterpart of the stall display. Execute looks up one farm field by index in the
 * given player's farm, asks the screen manager to show the building type on it, and resolves at
 * once.
 */
using Assets.Scripts.GameScreen;
using ddNet.Logic.ABV.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayUpgradeWohnhuetteCommand: ICommand
    {
        Guid playerId;
        BuildingType buildingType;
        int selectedFarmField;

        public DisplayUpgradeWohnhuetteCommand(BuildingType buildingType, Guid playerId, int selectedFarmField)
        {
            this.playerId = playerId;
            this.buildingType = buildingType;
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
                // The lookup reads the current game data at execution time. If it throws, the
                // promise rejects instead of resolving.
                zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.
                        AddBuildingToField(playerId, GameHolder.Instance.GetCurrentGameData().Data.Players[playerId].Farm.FarmFields[selectedFarmField], buildingType, false);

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
