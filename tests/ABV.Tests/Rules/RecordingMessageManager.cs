/*
 * Stands in for IABVMessageManager in tests. Every interface method, whether it is a callback from
 * the logic or a move request or display, forwards to Add. Add appends the method's name and its
 * arguments, as an object array, to Calls, and then hands the same pair to OnCall. Tests query the
 * record by name through ArgsOf and Count. Each array keeps the method's own parameter order, so
 * for example DisplayEndGame's totals sit at indexes 2 and 3. No method here does anything besides
 * recording and forwarding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;

namespace ABV.Tests.Rules
{
    /// <summary>
    /// Test double of the game's message manager: records every call (callbacks of the logic and
    /// moves) by method name with its arguments, in order, and hands each to OnCall if set.
    /// </summary>
    public class RecordingMessageManager : IABVMessageManager
    {
        /// <summary>
        /// Entries appear in call order. Value-type arguments are boxed, so tests cast them back.
        /// Reference arguments such as dictionaries and pools are stored as references, so any
        /// later change to those objects also shows up in the recorded array.
        /// </summary>
        public readonly List<(string Name, object[] Args)> Calls = new List<(string Name, object[] Args)>();

        /// <summary>
        /// Called after each recorded call, e.g. to route moves to GameLogicController.
        /// </summary>
        public Action<string, object[]> OnCall;

        /// <summary>
        /// The query is deferred and runs again each time it is enumerated, so calls made before
        /// enumeration are included. Names must match exactly, which is why callers pass nameof.
        /// </summary>
        public IEnumerable<object[]> ArgsOf(string name)
        {
            return Calls.Where(c => c.Name == name).Select(c => c.Args);
        }

        /// <summary>
        /// Counts entries with an exact name match, for example 1 for DisplayReturnPhase after a
        /// single round end.
        /// </summary>
        public int Count(string name)
        {
            return Calls.Count(c => c.Name == name);
        }

        /// <summary>
        /// Because args is a params array, a method with no parameters, such as DisplayReturnPhase
        /// or DisplayTurnEnded, records an empty array.
        /// </summary>
        private void Add(string name, params object[] args)
        {
            // The call is recorded before OnCall runs, so it stays in Calls even if the handler
            // throws.
            Calls.Add((name, args));
            OnCall?.Invoke(name, args);
        }

        /// <summary>
        /// The single recorded argument is the new start player's id.
        /// </summary>
        public void DisplayGainStartPlayer(Guid newStartPlayer) =>
            Add(nameof(DisplayGainStartPlayer), newStartPlayer);

        /// <summary>
        /// Tests read index 0 as the RessourcePool that was moved, for example checking its Horse
        /// count after Fishing is taken.
        /// </summary>
        public void DisplayTransferRessourcePool(RessourcePool transferedRessources, ActionFieldType fromField, Guid toPlayer) =>
            Add(nameof(DisplayTransferRessourcePool), transferedRessources, fromField, toPlayer);

        public void DisplayPayRessource(Dictionary<RessourceType, int> payDictionary, Guid fromPlayer, ActionFieldType toField) =>
            Add(nameof(DisplayPayRessource), payDictionary, fromPlayer, toField);

        public void DisplayPayAnimal(Dictionary<AnimalType, int> payDictionary, Guid fromPlayer, ActionFieldType toField) =>
            Add(nameof(DisplayPayAnimal), payDictionary, fromPlayer, toField);

        /// <summary>
        /// Recorded order is borders to place, payment, player, then free borders, matching the
        /// parameters.
        /// </summary>
        public void InteractionPlaceBorder(int borderstoplace, Dictionary<RessourceType, int> payDictionary, Guid playerId, int freeborders) =>
            Add(nameof(InteractionPlaceBorder), borderstoplace, payDictionary, playerId, freeborders);

        public void DisplayActionFieldEarnRessource(RessourceType ressourceType, int amount, ActionFieldType targetActionFieldType) =>
            Add(nameof(DisplayActionFieldEarnRessource), ressourceType, amount, targetActionFieldType);

        public void DisplayPlayerEarnRessource(Dictionary<RessourceType, int> ressources, Guid playerId) =>
            Add(nameof(DisplayPlayerEarnRessource), ressources, playerId);

        public void DisplayPlayerEarnAnimals(Dictionary<AnimalType, int> earnedAnimals, Guid playerId) =>
            Add(nameof(DisplayPlayerEarnAnimals), earnedAnimals, playerId);

        public void InteractionOptional(string locaCode, Guid playerId) =>
            Add(nameof(InteractionOptional), locaCode, playerId);

        public void InteractionMoveStallOrThrough(Guid playerId) =>
            Add(nameof(InteractionMoveStallOrThrough), playerId);

        public void DisplayMoveStallOrThrough(Guid playerId, int fromId, int toId, bool answer) =>
            Add(nameof(DisplayMoveStallOrThrough), playerId, fromId, toId, answer);

        /// <summary>
        /// After the first fill phase, GameRulesTests expects exactly one of these, with amount 1
        /// for EarnFarmFields.
        /// </summary>
        public void DisplayActionFieldEarnBorder(int amount, ActionFieldType actionFieldType) =>
            Add(nameof(DisplayActionFieldEarnBorder), amount, actionFieldType);

        public void InteractionEarnFarmFields(Guid playerId) =>
            Add(nameof(InteractionEarnFarmFields), playerId);

        public void InteractionPlaceFutterTrog(int futtertrogtoplace, Dictionary<RessourceType, int> payDictionary, Guid playerId, int freeAmount) =>
            Add(nameof(InteractionPlaceFutterTrog), futtertrogtoplace, payDictionary, playerId, freeAmount);

        /// <summary>
        /// Recorded once per animal kind added to a field during a fill, with the kind at index 0
        /// and the field at index 2.
        /// </summary>
        public void DisplayActionFieldEarnAnimal(AnimalType animalType, int amount, ActionFieldType targetActionFieldType) =>
            Add(nameof(DisplayActionFieldEarnAnimal), animalType, amount, targetActionFieldType);

        public void InteractionUpgradeStall(BuildingType buildingType, Dictionary<RessourceType, int> payDictionary, Guid playerId, int buildingamount) =>
            Add(nameof(InteractionUpgradeStall), buildingType, payDictionary, playerId, buildingamount);

        public void InteractionChooseSpecialBuilding(List<BuildingType> availableBuildings, Guid playerId) =>
            Add(nameof(InteractionChooseSpecialBuilding), availableBuildings, playerId);

        public void InteractionPlaceBuilding(BuildingType buildingType, Guid playerId) =>
            Add(nameof(InteractionPlaceBuilding), buildingType, playerId);

        public void DisplayActionDone(Guid playerId) =>
            Add(nameof(DisplayActionDone), playerId);

        public void DisplayPlaceBorders(Guid playerId, List<int> selectedBorders) =>
            Add(nameof(DisplayPlaceBorders), playerId, selectedBorders);

        public void DisplayPlayerEarnFarmFieldsAction(Guid playerId, BorderDirection selectedDirection, int newTopFarmField) =>
            Add(nameof(DisplayPlayerEarnFarmFieldsAction), playerId, selectedDirection, newTopFarmField);

        public void DisplayPlaceFutterTrogs(Guid playerId, List<int> selectedFarmFields) =>
            Add(nameof(DisplayPlaceFutterTrogs), playerId, selectedFarmFields);

        public void DisplayUpgradeStalls(BuildingType buildingType, Guid playerId, List<int> selectedFarmFields) =>
            Add(nameof(DisplayUpgradeStalls), buildingType, playerId, selectedFarmFields);

        public void InteractionPayWoodStone(int amount, Guid playerId, ActionFieldType activeActionField) =>
            Add(nameof(InteractionPayWoodStone), amount, playerId, activeActionField);

        public void DisplayPlaceBuilding(BuildingType buildingType, Guid playerId, int selectedFarmField) =>
            Add(nameof(DisplayPlaceBuilding), buildingType, playerId, selectedFarmField);

        public void DisplayChooseSpecialBuilding(BuildingType selectedbuilding, Guid playerId) =>
            Add(nameof(DisplayChooseSpecialBuilding), selectedbuilding, playerId);

        public void DisplayPlayerEarnScorePerRessource(Guid playerId, float scorePerRessource) =>
            Add(nameof(DisplayPlayerEarnScorePerRessource), playerId, scorePerRessource);

        public void InteractionPlayerChoseAnimal(List<AnimalType> animalTypes, Guid playerId) =>
            Add(nameof(InteractionPlayerChoseAnimal), animalTypes, playerId);

        public void DisplayPlayerEarnAnimal(AnimalType chosenAnimal, Guid playerId, int amount) =>
            Add(nameof(DisplayPlayerEarnAnimal), chosenAnimal, playerId, amount);

        /// <summary>
        /// The index is the one the logic passes; in the tests it is 1 while CurrentRound is still
        /// 0.
        /// </summary>
        public void DisplayFillPhase(int RoundIndex) =>
            Add(nameof(DisplayFillPhase), RoundIndex);

        /// <summary>
        /// Index 0 is the player about to act, and index 1 is the actualplace flag.
        /// </summary>
        public void DisplayWorkPhase(Guid currentPlayer, bool actualplace) =>
            Add(nameof(DisplayWorkPhase), currentPlayer, actualplace);

        public void DisplayReturnPhase() =>
            Add(nameof(DisplayReturnPhase));

        /// <summary>
        /// Index 0 holds the young animals per kind. The dictionary is empty for a player whose
        /// animals produced none.
        /// </summary>
        public void DisplayBreeding(Dictionary<AnimalType, int> newAnimals, Guid playerId, bool showcontrols) =>
            Add(nameof(DisplayBreeding), newAnimals, playerId, showcontrols);

        public void DisplayPlayerControls(Guid playerId) =>
            Add(nameof(DisplayPlayerControls), playerId);

        /// <summary>
        /// Index 0 maps each lost kind to its count, and index 1 is the owner.
        /// </summary>
        public void DisplayLostAnimals(Dictionary<AnimalType, int> lostAnimals, Guid playerId) =>
            Add(nameof(DisplayLostAnimals), lostAnimals, playerId);

        public void DisplayTurnEnded() =>
            Add(nameof(DisplayTurnEnded));

        public void InteractionUpgradeWohnhuette(BuildingType buildingType, Guid playerId) =>
            Add(nameof(InteractionUpgradeWohnhuette), buildingType, playerId);

        public void DisplayUpgradeWohnhuette(BuildingType buildingType, Guid playerId, int selectedFarmField) =>
            Add(nameof(DisplayUpgradeWohnhuette), buildingType, playerId, selectedFarmField);

        /// <summary>
        /// All seven arguments are kept, in order: both score details, both totals, winner, regular
        /// win, surrender.
        /// </summary>
        public void DisplayEndGame(ABVScoreDetail player1ScoreDetail, ABVScoreDetail player2ScoreDetail, float totalPlayer1Score, float totalPlayer2Score, Guid winnerid, bool regularwin, bool surrender) =>
            Add(nameof(DisplayEndGame), player1ScoreDetail, player2ScoreDetail, totalPlayer1Score, totalPlayer2Score, winnerid, regularwin, surrender);

        /// <summary>
        /// The last flag records whether the logic placed the animals itself; a manual placement in
        /// the tests records false.
        /// </summary>
        public void DisplayAnimalPlaced(Guid playerid, AnimalType animalType, int targetField, int amount, bool autoplaced) =>
            Add(nameof(DisplayAnimalPlaced), playerid, animalType, targetField, amount, autoplaced);

        public void DisplaySetMinAnimalToReproduce(Guid playerId, int value) =>
            Add(nameof(DisplaySetMinAnimalToReproduce), playerId, value);

        public void DisplayAddAnimalCapacitiesToFreeNeighboursAction(Guid playerId, Dictionary<int, Dictionary<AnimalType, int>> changedfieldsdict) =>
            Add(nameof(DisplayAddAnimalCapacitiesToFreeNeighboursAction), playerId, changedfieldsdict);

        public void DisplayPlayerEarnScorePerNeighbourFieldWithBuildingAction(Guid playerId, int earnedscore) =>
            Add(nameof(DisplayPlayerEarnScorePerNeighbourFieldWithBuildingAction), playerId, earnedscore);

        public void DisplayPlayerEarnScoreByMinAnimalsAction(Guid playerId, int extrascore) =>
            Add(nameof(DisplayPlayerEarnScoreByMinAnimalsAction), playerId, extrascore);

        public void DisplayAddActionTimeActionToPlayer(Guid playerId, IAction newAction) =>
            Add(nameof(DisplayAddActionTimeActionToPlayer), playerId, newAction);

        public void InteractionPlayerPayChosenAnimal(List<AnimalType> animaltypes, Guid playerId) =>
            Add(nameof(InteractionPlayerPayChosenAnimal), animaltypes, playerId);

        public void DisplayPlayerLostScorePerBuildingInRowAction(Guid id, int malusPerBuilding, int scoremalus, List<int> buildings) =>
            Add(nameof(DisplayPlayerLostScorePerBuildingInRowAction), id, malusPerBuilding, scoremalus, buildings);

        public void InteractionPlayerEarnChosenRessource(Guid playerId) =>
            Add(nameof(InteractionPlayerEarnChosenRessource), playerId);

        /// <summary>
        /// Field comes before amount here, the same order as RemoveAnimal in the controller.
        /// </summary>
        public void DisplayAnimalRemoved(Guid playerId, AnimalType animalType, int targetField, int amount) =>
            Add(nameof(DisplayAnimalRemoved), playerId, animalType, targetField, amount);

        public void DisplayEndTurnReady(Guid playerid) =>
            Add(nameof(DisplayEndTurnReady), playerid);

        /// <summary>
        /// Move requests are recorded just like callbacks. With OnCall set, they can be passed on
        /// to the controller under the same name.
        /// </summary>
        public void RequestPlaceWorker(Guid playerid, ActionFieldType targetField) =>
            Add(nameof(RequestPlaceWorker), playerid, targetField);

        public void RequestEndAction(Guid playerId) =>
            Add(nameof(RequestEndAction), playerId);

        public void RequestEndTurn(Guid playerId) =>
            Add(nameof(RequestEndTurn), playerId);

        /// <summary>
        /// Amount is recorded before the target field here, the reverse of RequestRemoveAnimal, so
        /// indexes differ between the two.
        /// </summary>
        public void RequestPlaceAnimal(Guid playerId, AnimalType animaltype, int amount, int targetFarmField) =>
            Add(nameof(RequestPlaceAnimal), playerId, animaltype, amount, targetFarmField);

        /// <summary>
        /// Target field is at index 2 and amount at index 3.
        /// </summary>
        public void RequestRemoveAnimal(Guid playerId, AnimalType animalType, int targetField, int amount) =>
            Add(nameof(RequestRemoveAnimal), playerId, animalType, targetField, amount);

        /// <summary>
        /// The list of chosen object ids is recorded as the reference passed in.
        /// </summary>
        public void RequestCompleteActionPlaceObject(Guid playerId, List<int> targetObjectIds) =>
            Add(nameof(RequestCompleteActionPlaceObject), playerId, targetObjectIds);

        public void RequestCompleteActionDone(Guid playerId) =>
            Add(nameof(RequestCompleteActionDone), playerId);

        public void RequestCompleteActionDirection(Guid playerId, BorderDirection targetDirection) =>
            Add(nameof(RequestCompleteActionDirection), playerId, targetDirection);

        public void RequestCompleteActionChooseRessource(Guid playerId, RessourceType targetRessourceType) =>
            Add(nameof(RequestCompleteActionChooseRessource), playerId, targetRessourceType);

        public void RequestCompleteActionChooseBuilding(Guid playerId, BuildingType targetBuildingType) =>
            Add(nameof(RequestCompleteActionChooseBuilding), playerId, targetBuildingType);

        public void RequestCompleteActionChooseAnimal(Guid playerId, AnimalType targetAnimalType) =>
            Add(nameof(RequestCompleteActionChooseAnimal), playerId, targetAnimalType);

        public void RequestCompleteActionOptional(Guid playerId, bool answer) =>
            Add(nameof(RequestCompleteActionOptional), playerId, answer);

        /// <summary>
        /// Display variants of moves end with a priority flag, which is recorded as the last array
        /// element.
        /// </summary>
        public void DisplayEndAction(Guid playerId, bool priority) =>
            Add(nameof(DisplayEndAction), playerId, priority);

        public void DisplayEndTurn(Guid playerId, bool priority) =>
            Add(nameof(DisplayEndTurn), playerId, priority);

        public void DisplayCompleteActionDirection(Guid playerId, BorderDirection targetDirection, bool priority) =>
            Add(nameof(DisplayCompleteActionDirection), playerId, targetDirection, priority);

        public void DisplayPlaceWorker(Guid playerId, ActionFieldType targetField, bool priority) =>
            Add(nameof(DisplayPlaceWorker), playerId, targetField, priority);

        public void DisplayCompleteActionPlaceObject(Guid playerId, List<int> targetObjectIds, bool priority) =>
            Add(nameof(DisplayCompleteActionPlaceObject), playerId, targetObjectIds, priority);

        public void DisplayCompleteActionChooseBuilding(Guid playerId, BuildingType targetBuildingType, bool priority) =>
            Add(nameof(DisplayCompleteActionChooseBuilding), playerId, targetBuildingType, priority);

        public void DisplayCompleteActionChooseAnimal(Guid playerId, AnimalType targetAnimalType, bool priority) =>
            Add(nameof(DisplayCompleteActionChooseAnimal), playerId, targetAnimalType, priority);

        public void DisplayCompleteActionOptional(Guid playerId, bool answer, bool priority) =>
            Add(nameof(DisplayCompleteActionOptional), playerId, answer, priority);

        public void DisplayCompleteActionChooseRessource(Guid playerId, RessourceType ressourceType, bool priority) =>
            Add(nameof(DisplayCompleteActionChooseRessource), playerId, ressourceType, priority);

        /// <summary>
        /// Amount sits at index 2 and the field at index 3, followed by priority.
        /// </summary>
        public void DisplayPlaceAnimal(Guid playerId, AnimalType animaltype, int amount, int targetFarmField, bool priority) =>
            Add(nameof(DisplayPlaceAnimal), playerId, animaltype, amount, targetFarmField, priority);

        /// <summary>
        /// Uses the same order as DisplayPlaceAnimal: amount, then field, then priority.
        /// </summary>
        public void DisplayRemoveAnimal(Guid playerId, AnimalType animaltype, int amount, int targetFarmField, bool priority) =>
            Add(nameof(DisplayRemoveAnimal), playerId, animaltype, amount, targetFarmField, priority);

        public void DisplayCompleteActionDone(Guid playerId, bool priority) =>
            Add(nameof(DisplayCompleteActionDone), playerId, priority);

        /// <summary>
        /// The action type string is recorded as given.
        /// </summary>
        public void RequestAdditionalAction(Guid playerid, string actionType) =>
            Add(nameof(RequestAdditionalAction), playerid, actionType);

        public void DisplayAdditionalAction(Guid playerId, string actionType, bool priority) =>
            Add(nameof(DisplayAdditionalAction), playerId, actionType, priority);

        /// <summary>
        /// The istrough flag is recorded last, after both field ids.
        /// </summary>
        public void RequestCompleteMoveStallTrough(Guid playerId, int fromid, int toid, bool istrough) =>
            Add(nameof(RequestCompleteMoveStallTrough), playerId, fromid, toid, istrough);

        public void DisplayCompleteMoveStallThrough(Guid playerId, int fromId, int toId, bool isThrough, bool priority) =>
            Add(nameof(DisplayCompleteMoveStallThrough), playerId, fromId, toId, isThrough, priority);

        /// <summary>
        /// The checkpoint number is the only argument recorded.
        /// </summary>
        public void DisplayStartTutorial(int checkpoint) =>
            Add(nameof(DisplayStartTutorial), checkpoint);
    }
}
