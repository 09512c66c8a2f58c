/*
 * Sets out every call between the ABV game rules and the side that shows and plays them. Most
 * arguments are plain values: player Guids, enum values, int ids of farm fields or borders, and
 * counts keyed by ressource or animal type. Each Request* method has a Request*Message class that
 * carries the same values plus a GameId, and a Display* twin that takes the same values plus an
 * optional priority flag. The Interaction* methods hand a player the limits and prices of a
 * choice, and the choice itself is made through a Request* method.
 */
using System;
using System.Collections.Generic;
using ddNet.BaseLogic.BaseController;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;

namespace ddNet.Logic.ABV.Controllers
{
    /// <summary>
    /// The callbacks of the game logic and the moves of a player. GameLogicController calls the
    /// Display* and Interaction* methods where their event happens (the client turns each into a
    /// screen command); the Request* methods are how a player (or an AI) makes a move; the
    /// Display* methods with a priority flag replay a move received from elsewhere.
    /// </summary>
    public interface IABVMessageManager : IMessageManagerBase
    {
        void DisplayGainStartPlayer(Guid newStartPlayer);

        /// <summary>
        /// Moves a whole RessourcePool from a village field to a player, the opposite direction to
        /// DisplayPayRessource and DisplayPayAnimal, which go from a player to a field.
        /// </summary>
        void DisplayTransferRessourcePool(RessourcePool transferedRessources, ActionFieldType fromField, Guid toPlayer);

        void DisplayPayRessource(Dictionary<RessourceType, int> payDictionary, Guid fromPlayer, ActionFieldType toField);

        void DisplayPayAnimal(Dictionary<AnimalType, int> payDictionary, Guid fromPlayer, ActionFieldType toField);

        /// <summary>
        /// borderstoplace and freeborders are counts, and payDictionary is the price per ressource
        /// type; a pick of borders is a list of int ids, the shape DisplayPlaceBorders and
        /// RequestCompleteActionPlaceObject take.
        /// </summary>
        void InteractionPlaceBorder(int borderstoplace, Dictionary<RessourceType, int> payDictionary, Guid playerId, int freeborders);

        void DisplayActionFieldEarnRessource(RessourceType ressourceType, int amount, ActionFieldType targetActionFieldType);

        void DisplayPlayerEarnRessource(Dictionary<RessourceType, int> ressources, Guid playerId);

        void DisplayPlayerEarnAnimals(Dictionary<AnimalType, int> earnedAnimals, Guid playerId);

        void InteractionOptional(string locaCode, Guid playerId);

        void InteractionMoveStallOrThrough(Guid playerId);

        /// <summary>
        /// Two Display methods cover this move: this one has no priority flag, while
        /// DisplayCompleteMoveStallThrough has one. Both take the same fromId, toId pair.
        /// </summary>
        void DisplayMoveStallOrThrough(Guid playerId, int fromId, int toId, bool answer);

        void DisplayActionFieldEarnBorder(int amount, ActionFieldType actionFieldType);

        void InteractionEarnFarmFields(Guid playerId);

        void InteractionPlaceFutterTrog(int futtertrogtoplace, Dictionary<RessourceType, int> payDictionary, Guid playerId, int freeAmount);

        void DisplayActionFieldEarnAnimal(AnimalType animalType, int amount, ActionFieldType targetActionFieldType);

        void InteractionUpgradeStall(BuildingType buildingType, Dictionary<RessourceType, int> payDictionary, Guid playerId, int buildingamount);

        void InteractionChooseSpecialBuilding(List<BuildingType> availableBuildings, Guid playerId);

        void InteractionPlaceBuilding(BuildingType buildingType, Guid playerId);

        void DisplayActionDone(Guid playerId);

        void DisplayPlaceBorders(Guid playerId, List<int> selectedBorders);

        void DisplayPlayerEarnFarmFieldsAction(Guid playerId, BorderDirection selectedDirection, int newTopFarmField);

        void DisplayPlaceFutterTrogs(Guid playerId, List<int> selectedFarmFields);

        void DisplayUpgradeStalls(BuildingType buildingType, Guid playerId, List<int> selectedFarmFields);

        void InteractionPayWoodStone(int amount, Guid playerId, ActionFieldType activeActionField);

        /// <summary>
        /// Takes one field id, where DisplayPlaceFutterTrogs and DisplayUpgradeStalls take a list
        /// of them.
        /// </summary>
        void DisplayPlaceBuilding(BuildingType buildingType, Guid playerId, int selectedFarmField);

        void DisplayChooseSpecialBuilding(BuildingType selectedbuilding, Guid playerId);

        void DisplayPlayerEarnScorePerRessource(Guid playerId, float scorePerRessource);

        void InteractionPlayerChoseAnimal(List<AnimalType> animalTypes, Guid playerId);

        void DisplayPlayerEarnAnimal(AnimalType chosenAnimal, Guid playerId, int amount);

        void DisplayFillPhase(int RoundIndex);

        void DisplayWorkPhase(Guid currentPlayer, bool actualplace);

        void DisplayReturnPhase();

        void DisplayBreeding(Dictionary<AnimalType, int> newAnimals, Guid playerId, bool showcontrols);

        void DisplayPlayerControls(Guid playerId);

        void DisplayLostAnimals(Dictionary<AnimalType, int> lostAnimals, Guid playerId);

        void DisplayTurnEnded();

        void InteractionUpgradeWohnhuette(BuildingType buildingType, Guid playerId);

        void DisplayUpgradeWohnhuette(BuildingType buildingType, Guid playerId, int selectedFarmField);

        /// <summary>
        /// The player1 and player2 arguments come in the same order, player one then player two, as
        /// Game keeps its two players in PlayerOneID and PlayerTwoID. Scores are floats here, as in
        /// DisplayPlayerEarnScorePerRessource.
        /// </summary>
        void DisplayEndGame(ABVScoreDetail player1ScoreDetail, ABVScoreDetail player2ScoreDetail, float totalPlayer1Score, float totalPlayer2Score, Guid winnerid, bool regularwin, bool surrender);

        /// <summary>
        /// Unlike DisplayPlaceAnimal, this takes the field before the amount and adds autoplaced.
        /// Both are ints, so callers that pass them by position must keep this order.
        /// </summary>
        void DisplayAnimalPlaced(Guid playerid, AnimalType animalType, int targetField, int amount, bool autoplaced);

        void DisplaySetMinAnimalToReproduce(Guid playerId, int value);

        /// <summary>
        /// Holds one inner map of animal counts for each changed field, keyed by an int field id.
        /// </summary>
        void DisplayAddAnimalCapacitiesToFreeNeighboursAction(Guid playerId, Dictionary<int, Dictionary<AnimalType, int>> changedfieldsdict);

        void DisplayPlayerEarnScorePerNeighbourFieldWithBuildingAction(Guid playerId, int earnedscore);

        void DisplayPlayerEarnScoreByMinAnimalsAction(Guid playerId, int extrascore);

        void DisplayAddActionTimeActionToPlayer(Guid playerId, IAction newAction);

        void InteractionPlayerPayChosenAnimal(List<AnimalType> animaltypes, Guid playerId);

        void DisplayPlayerLostScorePerBuildingInRowAction(Guid id, int malusPerBuilding, int scoremalus, List<int> buildings);

        void InteractionPlayerEarnChosenRessource(Guid playerId);

        void DisplayAnimalRemoved(Guid playerId, AnimalType animalType, int targetField, int amount);

        void DisplayEndTurnReady(Guid playerid);

        void RequestPlaceWorker(Guid playerid, ActionFieldType targetField);

        void RequestEndAction(Guid playerId);

        void RequestEndTurn(Guid playerId);

        /// <summary>
        /// amount comes before targetFarmField here, but after targetField in RequestRemoveAnimal.
        /// Both are ints, so swapping them still compiles.
        /// </summary>
        void RequestPlaceAnimal(Guid playerId, AnimalType animaltype, int amount, int targetFarmField);

        void RequestRemoveAnimal(Guid playerId, AnimalType animalType, int targetField, int amount);

        /// <summary>
        /// Holds the ids of the chosen fields or borders; the same call serves every action that
        /// asks for objects on the farm.
        /// </summary>
        void RequestCompleteActionPlaceObject(Guid playerId, List<int> targetObjectIds);

        void RequestCompleteActionDone(Guid playerId);

        void RequestCompleteActionDirection(Guid playerId, BorderDirection targetDirection);

        void RequestCompleteActionChooseRessource(Guid playerId, RessourceType targetRessourceType);

        void RequestCompleteActionChooseBuilding(Guid playerId, BuildingType targetBuildingType);

        void RequestCompleteActionChooseAnimal(Guid playerId, AnimalType targetAnimalType);

        void RequestCompleteActionOptional(Guid playerId, bool answer);

        /// <summary>
        /// priority is optional, so any call that leaves it out passes false. The same holds for
        /// every Display* method below that takes the flag.
        /// </summary>
        void DisplayEndAction(Guid playerId, bool priority = false);

        void DisplayEndTurn(Guid playerId, bool priority = false);

        void DisplayCompleteActionDirection(Guid playerId, BorderDirection targetDirection, bool priority = false);

        void DisplayPlaceWorker(Guid playerId, ActionFieldType targetField, bool priority = false);

        void DisplayCompleteActionPlaceObject(Guid playerId, List<int> targetObjectIds, bool priority = false);

        void DisplayCompleteActionChooseBuilding(Guid playerId, BuildingType targetBuildingType, bool priority = false);

        void DisplayCompleteActionChooseAnimal(Guid playerId, AnimalType targetAnimalType, bool priority = false);

        void DisplayCompleteActionOptional(Guid playerId, bool answer, bool priority = false);

        void DisplayCompleteActionChooseRessource(Guid playerId, RessourceType ressourceType, bool priority = false);

        void DisplayPlaceAnimal(Guid playerId, AnimalType animaltype, int amount, int targetFarmField, bool priority = false);

        /// <summary>
        /// amount comes before targetFarmField here, the order DisplayPlaceAnimal uses, not the
        /// order of RequestRemoveAnimal.
        /// </summary>
        void DisplayRemoveAnimal(Guid playerId, AnimalType animaltype, int amount, int targetFarmField, bool priority = false);

        void DisplayCompleteActionDone(Guid playerId, bool priority = false);

        /// <summary>
        /// actionType is a string, not an enum, so the compiler does not check its value against
        /// the actions the receiver knows.
        /// </summary>
        void RequestAdditionalAction(Guid playerid, string actionType);

        void DisplayAdditionalAction(Guid playerId, string actionType, bool priority = false);

        /// <summary>
        /// fromid, toid and istrough match FromId, ToId and IsTrough of
        /// RequestCompleteMoveStallTroughMessage, so the recorded move holds every argument of this
        /// call.
        /// </summary>
        void RequestCompleteMoveStallTrough(Guid playerId, int fromid, int toid, bool istrough);

        void DisplayCompleteMoveStallThrough(Guid playerId, int fromId, int toId, bool isThrough, bool priority = false);

        void DisplayStartTutorial(int checkpoint);
    }
}
