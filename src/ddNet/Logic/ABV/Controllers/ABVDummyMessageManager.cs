/*
 * Implements IABVMessageManager with empty bodies. Every Display, Interaction and Request call
 * returns at once without reading its arguments, keeping any state or throwing. Logic that runs
 * against it therefore changes only the game model and nothing else. The members do not depend on
 * one another, so they may be called in any order and any number of times. Lists, dictionaries and
 * actions passed in are left untouched, and null arguments are accepted, since no body reads them.
 */
using System;
using System.Collections.Generic;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;

namespace ddNet.Logic.ABV.Controllers
{
    /// <summary>
    /// The message manager of a game that is not on screen: the logic advances the game through it
    /// and it shows nothing and sends nothing.
    /// </summary>
    public class ABVDummyMessageManager : IABVMessageManager
    {
        /// <summary>
        /// The new start player is ignored, so no view hears of the change through this manager.
        /// </summary>
        public void DisplayGainStartPlayer(Guid newStartPlayer)
        {
        }

        public void DisplayTransferRessourcePool(RessourcePool transferedRessources, ActionFieldType fromField, Guid toPlayer)
        {
        }

        /// <summary>
        /// The paid amounts are never read here, so an empty or null dictionary is as harmless as a
        /// full one.
        /// </summary>
        public void DisplayPayRessource(Dictionary<RessourceType, int> payDictionary, Guid fromPlayer, ActionFieldType toField)
        {
        }

        public void DisplayPayAnimal(Dictionary<AnimalType, int> payDictionary, Guid fromPlayer, ActionFieldType toField)
        {
        }

        /// <summary>
        /// Opens no border prompt and returns at once; nothing in this class answers it or calls
        /// back with chosen borders.
        /// </summary>
        public void InteractionPlaceBorder(int borderstoplace, Dictionary<RessourceType, int> payDictionary, Guid playerId, int freeborders)
        {
        }

        public void DisplayActionFieldEarnRessource(RessourceType ressourceType, int amount, ActionFieldType targetActionFieldType)
        {
        }

        public void DisplayPlayerEarnRessource(Dictionary<RessourceType, int> ressources, Guid playerId)
        {
        }

        public void DisplayPlayerEarnAnimals(Dictionary<AnimalType, int> earnedAnimals, Guid playerId)
        {
        }

        /// <summary>
        /// The locaCode is neither looked up nor shown, and any string, null included, is accepted.
        /// </summary>
        public void InteractionOptional(string locaCode, Guid playerId)
        {
        }

        public void InteractionMoveStallOrThrough(Guid playerId)
        {
        }

        public void DisplayMoveStallOrThrough(Guid playerId, int fromId, int toId, bool answer)
        {
        }

        public void DisplayActionFieldEarnBorder(int amount, ActionFieldType actionFieldType)
        {
        }

        public void InteractionEarnFarmFields(Guid playerId)
        {
        }

        public void InteractionPlaceFutterTrog(int futtertrogtoplace, Dictionary<RessourceType, int> payDictionary, Guid playerId, int freeAmount)
        {
        }

        public void DisplayActionFieldEarnAnimal(AnimalType animalType, int amount, ActionFieldType targetActionFieldType)
        {
        }

        public void InteractionUpgradeStall(BuildingType buildingType, Dictionary<RessourceType, int> payDictionary, Guid playerId, int buildingamount)
        {
        }

        public void InteractionChooseSpecialBuilding(List<BuildingType> availableBuildings, Guid playerId)
        {
        }

        public void InteractionPlaceBuilding(BuildingType buildingType, Guid playerId)
        {
        }

        public void DisplayActionDone(Guid playerId)
        {
        }

        public void DisplayPlaceBorders(Guid playerId, List<int> selectedBorders)
        {
        }

        public void DisplayPlayerEarnFarmFieldsAction(Guid playerId, BorderDirection selectedDirection, int newTopFarmField)
        {
        }

        public void DisplayPlaceFutterTrogs(Guid playerId, List<int> selectedFarmFields)
        {
        }

        public void DisplayUpgradeStalls(BuildingType buildingType, Guid playerId, List<int> selectedFarmFields)
        {
        }

        /// <summary>
        /// No choice between wood and stone is asked for or made here, whatever amount is passed.
        /// </summary>
        public void InteractionPayWoodStone(int amount, Guid playerId, ActionFieldType activeActionField)
        {
        }

        public void DisplayPlaceBuilding(BuildingType buildingType, Guid playerId, int selectedFarmField)
        {
        }

        public void DisplayChooseSpecialBuilding(BuildingType selectedbuilding, Guid playerId)
        {
        }

        public void DisplayPlayerEarnScorePerRessource(Guid playerId, float scorePerRessource)
        {
        }

        public void InteractionPlayerChoseAnimal(List<AnimalType> animalTypes, Guid playerId)
        {
        }

        public void DisplayPlayerEarnAnimal(AnimalType chosenAnimal, Guid playerId, int amount)
        {
        }

        public void DisplayFillPhase(int RoundIndex)
        {
        }

        public void DisplayWorkPhase(Guid currentPlayer, bool actualplace)
        {
        }

        public void DisplayReturnPhase()
        {
        }

        /// <summary>
        /// The bred animals and the showcontrols flag pass through unread, so no controls appear
        /// however the flag is set.
        /// </summary>
        public void DisplayBreeding(Dictionary<AnimalType, int> newAnimals, Guid playerId, bool showcontrols)
        {
        }

        public void DisplayPlayerControls(Guid playerId)
        {
        }

        public void DisplayLostAnimals(Dictionary<AnimalType, int> lostAnimals, Guid playerId)
        {
        }

        public void DisplayTurnEnded()
        {
        }

        public void InteractionUpgradeWohnhuette(BuildingType buildingType, Guid playerId)
        {
        }

        public void DisplayUpgradeWohnhuette(BuildingType buildingType, Guid playerId, int selectedFarmField)
        {
        }

        /// <summary>
        /// Both score details, the totals, the winner and the regularwin and surrender flags are
        /// dropped; no result is kept or shown.
        /// </summary>
        public void DisplayEndGame(ABVScoreDetail player1ScoreDetail, ABVScoreDetail player2ScoreDetail, float totalPlayer1Score, float totalPlayer2Score, Guid winnerid, bool regularwin, bool surrender)
        {
        }

        public void DisplayAnimalPlaced(Guid playerid, AnimalType animalType, int targetField, int amount, bool autoplaced)
        {
        }

        public void DisplaySetMinAnimalToReproduce(Guid playerId, int value)
        {
        }

        public void DisplayAddAnimalCapacitiesToFreeNeighboursAction(Guid playerId, Dictionary<int, Dictionary<AnimalType, int>> changedfieldsdict)
        {
        }

        public void DisplayPlayerEarnScorePerNeighbourFieldWithBuildingAction(Guid playerId, int earnedscore)
        {
        }

        public void DisplayPlayerEarnScoreByMinAnimalsAction(Guid playerId, int extrascore)
        {
        }

        /// <summary>
        /// The new action is neither executed nor stored by this class; it only announces it, and
        /// here the announcement goes nowhere.
        /// </summary>
        public void DisplayAddActionTimeActionToPlayer(Guid playerId, IAction newAction)
        {
        }

        public void InteractionPlayerPayChosenAnimal(List<AnimalType> animaltypes, Guid playerId)
        {
        }

        public void DisplayPlayerLostScorePerBuildingInRowAction(Guid id, int malusPerBuilding, int scoremalus, List<int> buildings)
        {
        }

        public void InteractionPlayerEarnChosenRessource(Guid playerId)
        {
        }

        public void DisplayAnimalRemoved(Guid playerId, AnimalType animalType, int targetField, int amount)
        {
        }

        public void DisplayEndTurnReady(Guid playerid)
        {
        }

        /// <summary>
        /// Requests go nowhere: the placement is neither checked nor forwarded, and no matching
        /// Display call follows from it in this class.
        /// </summary>
        public void RequestPlaceWorker(Guid playerid, ActionFieldType targetField)
        {
        }

        public void RequestEndAction(Guid playerId)
        {
        }

        public void RequestEndTurn(Guid playerId)
        {
        }

        public void RequestPlaceAnimal(Guid playerId, AnimalType animaltype, int amount, int targetFarmField)
        {
        }

        public void RequestRemoveAnimal(Guid playerId, AnimalType animalType, int targetField, int amount)
        {
        }

        /// <summary>
        /// The target ids are checked against nothing, so an empty, null or out-of-range list is
        /// accepted like any other.
        /// </summary>
        public void RequestCompleteActionPlaceObject(Guid playerId, List<int> targetObjectIds)
        {
        }

        public void RequestCompleteActionDone(Guid playerId)
        {
        }

        public void RequestCompleteActionDirection(Guid playerId, BorderDirection targetDirection)
        {
        }

        public void RequestCompleteActionChooseRessource(Guid playerId, RessourceType targetRessourceType)
        {
        }

        public void RequestCompleteActionChooseBuilding(Guid playerId, BuildingType targetBuildingType)
        {
        }

        public void RequestCompleteActionChooseAnimal(Guid playerId, AnimalType targetAnimalType)
        {
        }

        public void RequestCompleteActionOptional(Guid playerId, bool answer)
        {
        }

        /// <summary>
        /// The priority flag here and on the other Display replies is ignored, so priority and
        /// normal calls behave alike.
        /// </summary>
        public void DisplayEndAction(Guid playerId, bool priority)
        {
        }

        public void DisplayEndTurn(Guid playerId, bool priority)
        {
        }

        public void DisplayCompleteActionDirection(Guid playerId, BorderDirection targetDirection, bool priority)
        {
        }

        public void DisplayPlaceWorker(Guid playerId, ActionFieldType targetField, bool priority)
        {
        }

        public void DisplayCompleteActionPlaceObject(Guid playerId, List<int> targetObjectIds, bool priority)
        {
        }

        public void DisplayCompleteActionChooseBuilding(Guid playerId, BuildingType targetBuildingType, bool priority)
        {
        }

        public void DisplayCompleteActionChooseAnimal(Guid playerId, AnimalType targetAnimalType, bool priority)
        {
        }

        public void DisplayCompleteActionOptional(Guid playerId, bool answer, bool priority)
        {
        }

        public void DisplayCompleteActionChooseRessource(Guid playerId, RessourceType ressourceType, bool priority)
        {
        }

        public void DisplayPlaceAnimal(Guid playerId, AnimalType animaltype, int amount, int targetFarmField, bool priority)
        {
        }

        public void DisplayRemoveAnimal(Guid playerId, AnimalType animaltype, int amount, int targetFarmField, bool priority)
        {
        }

        public void DisplayCompleteActionDone(Guid playerId, bool priority)
        {
        }

        /// <summary>
        /// actionType is not parsed, so an unknown string changes nothing.
        /// </summary>
        public void RequestAdditionalAction(Guid playerid, string actionType)
        {
        }

        public void DisplayAdditionalAction(Guid playerId, string actionType, bool priority)
        {
        }

        public void RequestCompleteMoveStallTrough(Guid playerId, int fromid, int toid, bool istrough)
        {
        }

        public void DisplayCompleteMoveStallThrough(Guid playerId, int fromId, int toId, bool isThrough, bool priority)
        {
        }

        /// <summary>
        /// No tutorial starts at any checkpoint; negative or out-of-range values are as harmless as
        /// valid ones.
        /// </summary>
        public void DisplayStartTutorial(int checkpoint)
        {
        }
    }
}
