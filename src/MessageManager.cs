/*
 * Client-side bridge between the game rules and the screen for the "abv" game. Each Display and
 * Interaction method packs its arguments into a new command object and hands it to TryDisplay or
 * TryInteraction, and each Request method does the same through TryRequest.
 * SetSpecificGameReferences creates the hub that GetGameHub later returns, so GetGameHub yields
 * null until that setup has run. RegisterListeners subscribes to incoming move messages. A move
 * for the game on screen is replayed through the matching Display method, while a move for a
 * stored game in the background is applied straight to its data with an ABVDummyMessageManager,
 * and then the menu or next-game view is refreshed. Most listeners log and drop messages for games
 * the client does not hold.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets;
using Assets._GarvoVoLibs.Net.SignalRHubs;
using _GarvoVoLibs;
using _DDNetSharedScripts.MessageManagerNamespace;
using Assets.Scripts.ABVHubs;
using Assets.Scripts.Commands;
using Assets.Scripts.Bridges;
using Assets.Scripts.Commands.Assets.Scripts.Commands;
using Assets.Scripts.GameScreen;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Messages.Messages;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;
using ddNet.Logic.Base.ddNetMessaging;

/// <summary>
/// Acts as the IABVMessageManager for the client, with the base class closed over Game, Player,
/// Statistics and this type itself. Nearly every public method is a one-line wrapper, so whatever
/// happens to a command afterwards is decided by TryDisplay, TryInteraction and TryRequest, not
/// here.
/// </summary>
public class MessageManager : ClientMessageManagerBase<Game, Player, Statistics, MessageManager>, IABVMessageManager
{
    /// <summary>
    /// Static, so one hub is shared by every MessageManager instance. It holds null until
    /// SetSpecificGameReferences assigns it, and GetGameHub returns whatever it holds at the moment
    /// of the call.
    /// </summary>
    public static garvoVoGameABVHub GameHub;

    /// <summary>
    /// Does no setup itself; the hub and the listeners are wired by the overrides
    /// SetSpecificGameReferences and RegisterListeners.
    /// </summary>
    public MessageManager()
    { }

    /// <summary>
    /// Like the other plain display wrappers, this builds a fresh command from its arguments in the
    /// order received and passes it to TryDisplay; the method keeps no state of its own.
    /// </summary>
    public void DisplayGainStartPlayer(Guid newStartPlayer)
    {
        TryDisplay(new DisplayGainStartPlayerCommand(newStartPlayer));
    }

    /// <summary>
    /// Resources move from an action field to a player, so the source is an ActionFieldType and the
    /// target is a player Guid; DisplayPayRessource below runs the other way.
    /// </summary>
    public void DisplayTransferRessourcePool(RessourcePool transferedRessources, ActionFieldType fromField, Guid toPlayer)
    {
        TryDisplay(new DisplayTransferRessourcePoolCommand(transferedRessources, fromField, toPlayer));
    }

    /// <summary>
    /// Resources leave a player and go to an action field; the dictionary maps each resource type
    /// to its count. The command class here lacks the Command suffix, as do DisplayPayAnimal and a
    /// few others, so trace them by their exact names.
    /// </summary>
    public void DisplayPayRessource(Dictionary<RessourceType, int> payDictionary, Guid fromPlayer, ActionFieldType toField)
    {
        TryDisplay(new DisplayPayRessource(payDictionary, fromPlayer, toField));
    }

    public void DisplayPayAnimal(Dictionary<AnimalType, int> payDictionary, Guid fromPlayer, ActionFieldType toField)
    {
        TryDisplay(new DisplayPayAnimal(payDictionary, fromPlayer, toField));
    }

    /// <summary>
    /// Passes two counts, borderstoplace and freeborders, together with the cost dictionary for one
    /// player; only the command decides how the counts and the cost combine.
    /// </summary>
    public void InteractionPlaceBorder(int borderstoplace, Dictionary<RessourceType, int> payDictionary, Guid playerId, int freeborders)
    {
        TryDisplay(new InteractionPlaceBorderCommand(borderstoplace, payDictionary, playerId, freeborders));
    }

    public void DisplayActionFieldEarnRessource(RessourceType ressourceType, int amount, ActionFieldType targetActionFieldType)
    {
        TryDisplay(new DisplayActionFieldEarnRessourceCommand(ressourceType, amount, targetActionFieldType));
    }

    public void DisplayPlayerEarnRessource(Dictionary<RessourceType, int> ressources, Guid playerId)
    {
        TryDisplay(new DisplayPlayerEarnRessourceCommand(ressources, playerId));
    }

    public void DisplayPlayerEarnAnimals(Dictionary<AnimalType, int> earnedAnimals, Guid playerId)
    {
        TryDisplay(new DisplayPlayerEarnAnimalsCommand(earnedAnimals, playerId));
    }

    /// <summary>
    /// locaCode is handed through unchanged as a string; the command receives only it and the
    /// player id.
    /// </summary>
    public void InteractionOptional(string locaCode, Guid playerId)
    {
        TryDisplay(new InteractionOptionalCommand(locaCode, playerId));
    }

    /// <summary>
    /// This interaction carries only the player id; the Display variant below adds the from and to
    /// ids and the answer flag.
    /// </summary>
    public void InteractionMoveStallOrThrough(Guid playerId)
    {
        TryDisplay(new InteractionMoveStallOrThroughCommand(playerId));
    }

    public void DisplayMoveStallOrThrough(Guid playerId, int fromId, int toId, bool answer)
    {
        TryDisplay(new DisplayMoveStallThroughCommand(playerId, fromId, toId, answer));
    }

    public void DisplayActionFieldEarnBorder(int amount, ActionFieldType actionFieldType)
    {
        TryDisplay(new DisplayActionFieldEarnBorderCommand(amount, actionFieldType));
    }

    public void InteractionEarnFarmFields(Guid playerId)
    {
        TryDisplay(new InteractionEarnFarmFieldsCommand(playerId));
    }

    /// <summary>
    /// Same shape as InteractionPlaceBorder: a count to place, the cost dictionary, the player and
    /// a free amount, in that order.
    /// </summary>
    public void InteractionPlaceFutterTrog(int futtertrogtoplace, Dictionary<RessourceType, int> payDictionary, Guid playerId,
        int freeAmount)
    {
        TryDisplay(new InteractionPlaceFutterTrogCommand(futtertrogtoplace, payDictionary, playerId, freeAmount));
    }

    public void DisplayActionFieldEarnAnimal(AnimalType animalType, int amount, ActionFieldType targetActionFieldType)
    {
        TryDisplay(new DisplayActionFieldEarnAnimalCommand(animalType, amount, targetActionFieldType));
    }

    /// <summary>
    /// Here the building type comes first and buildingamount last, unlike the placement
    /// interactions, where the count leads.
    /// </summary>
    public void InteractionUpgradeStall(BuildingType buildingType, Dictionary<RessourceType, int> payDictionary, Guid playerId, int buildingamount)
    {
        TryDisplay(new InteractionUpgradeStallCommand(buildingType, payDictionary, playerId, buildingamount));
    }

    /// <summary>
    /// While the game screen is reloading, the method returns before any command is built, so this
    /// choice is not offered during a reload. It is the only wrapper in this class with such a
    /// guard.
    /// </summary>
    public void InteractionChooseSpecialBuilding(List<BuildingType> availableBuildings, Guid playerId)
    {
        if (MainGameScreenManager.Instance.Reloading)
        {
            return;
        }
        TryDisplay(new InteractionChooseSpecialBuildingCommand(availableBuildings, playerId));
    }

    public void InteractionPlaceBuilding(BuildingType buildingType, Guid playerId)
    {
        TryDisplay(new InteractionPlaceBuildingCommand(buildingType, playerId));
    }

    public void DisplayActionDone(Guid playerId)
    {
        TryDisplay(new DisplayActionDoneCommand(playerId));
    }

    /// <summary>
    /// Carries the selected border ids as a list passed straight into the command, together with
    /// the player id.
    /// </summary>
    public void DisplayPlaceBorders(Guid playerId, List<int> selectedBorders)
    {
        TryDisplay(new DisplayPlaceBorderCommand(playerId, selectedBorders));
    }

    /// <summary>
    /// newTopFarmField is passed as an int index together with the direction that was picked.
    /// </summary>
    public void DisplayPlayerEarnFarmFieldsAction(Guid playerId, BorderDirection selectedDirection, int newTopFarmField)
    {
        TryDisplay(new DisplayPlayerEarnFarmFieldsCommand(playerId, selectedDirection, newTopFarmField));
    }

    public void DisplayPlaceFutterTrogs(Guid playerId, List<int> selectedFarmFields)
    {
        TryDisplay(new DisplayPlaceFutterTrogCommand(playerId, selectedFarmFields));
    }

    public void DisplayUpgradeStalls(BuildingType buildingType, Guid playerId, List<int> selectedFarmFields)
    {
        TryDisplay(new DisplayUpgradeStallCommand(buildingType, playerId, selectedFarmFields));
    }

    public void InteractionPayWoodStone(int amount, Guid playerId, ActionFieldType activeActionField)
    {
        TryDisplay(new InteractionPayWoodStoneCommand(amount, playerId, activeActionField));
    }

    public void DisplayPlaceBuilding(BuildingType buildingType, Guid playerId, int selectedFarmField)
    {
        TryDisplay(new DisplayPlaceBuildingCommand(buildingType, playerId, selectedFarmField));
    }

    public void DisplayChooseSpecialBuilding(BuildingType selectedbuilding, Guid playerId)
    {
        TryDisplay(new DisplayChooseSpecialBuilding(selectedbuilding, playerId));
    }

    /// <summary>
    /// The score per resource is a float, unlike the int scores in the other score display methods
    /// further down.
    /// </summary>
    public void DisplayPlayerEarnScorePerRessource(Guid playerId, float scorePerRessource)
    {
        TryDisplay(new DisplayPlayerEarnScorePerRessourceCommand(playerId, scorePerRessource));
    }

    /// <summary>
    /// The interface method InteractionPlayerChoseAnimal builds the command class
    /// InteractionPlayerEarnChosenAnimal; the result display with the chosen type and amount is
    /// DisplayPlayerEarnAnimal.
    /// </summary>
    public void InteractionPlayerChoseAnimal(List<AnimalType> animalTypes, Guid playerId)
    {
        TryDisplay(new InteractionPlayerEarnChosenAnimal(animalTypes, playerId));
    }

    public void DisplayPlayerEarnAnimal(AnimalType chosenAnimal, Guid playerId, int amount)
    {
        TryDisplay(new DisplayPlayerEarnChosenAnimalCommand(chosenAnimal, playerId, amount));
    }

    /// <summary>
    /// RoundIndex is the only data the fill-phase command receives.
    /// </summary>
    public void DisplayFillPhase(int RoundIndex)
    {
        TryDisplay(new DisplayFillPhaseCommand(RoundIndex));
    }

    /// <summary>
    /// actualplace is forwarded unchanged as the second argument of the work-phase command.
    /// </summary>
    public void DisplayWorkPhase(Guid currentPlayer, bool actualplace)
    {
        TryDisplay(new DisplayWorkPhaseCommand(currentPlayer, actualplace));
    }

    /// <summary>
    /// Takes no arguments, so the command carries no player or round; DisplayTurnEnded below is
    /// built the same way.
    /// </summary>
    public void DisplayReturnPhase()
    {
        TryDisplay(new DisplayReturnPhaseCommand());
    }

    /// <summary>
    /// showcontrols is forwarded with the bred animal counts and the player id, in the order
    /// received.
    /// </summary>
    public void DisplayBreeding(Dictionary<AnimalType, int> newAnimals, Guid playerId, bool showcontrols)
    {
        TryDisplay(new DisplayBreedingCommand(newAnimals, playerId, showcontrols));
    }

    public void DisplayPlayerControls(Guid playerId)
    {
        TryDisplay(new DisplayPlayerControlsCommand(playerId));
    }

    public void DisplayLostAnimals(Dictionary<AnimalType, int> lostAnimals, Guid playerId)
    {
        TryDisplay(new DisplayLostAnimalsCommand(lostAnimals, playerId));
    }

    public void DisplayTurnEnded()
    {
        TryDisplay(new DisplayTurnEnded());
    }

    public void InteractionUpgradeWohnhuette(BuildingType buildingType, Guid playerId)
    {
        TryDisplay(new InteractionUpgradeWohnhuette(buildingType, playerId));
    }

    public void DisplayUpgradeWohnhuette(BuildingType buildingType, Guid playerId, int selectedFarmField)
    {
        TryDisplay(new DisplayUpgradeWohnhuetteCommand(buildingType, playerId, selectedFarmField));
    }

    /// <summary>
    /// Scores and details go in player one, player two order. DisplayEndGameBecauseOfDueTime builds
    /// the same command from the stored game, with both regularwin and surrender false.
    /// </summary>
    public void DisplayEndGame(ABVScoreDetail player1ScoreDetail, ABVScoreDetail player2ScoreDetail, float totalPlayer1Score,
        float totalPlayer2Score, Guid winnerid, bool regularwin, bool surrender)
    {
        TryDisplay(new DisplayEndGameCommand(player1ScoreDetail, player2ScoreDetail, totalPlayer1Score, totalPlayer2Score,
            winnerid, regularwin, surrender));
    }

    /// <summary>
    /// autoplaced is forwarded as given. DisplayPlaceAnimal is separate: it replays a placement
    /// request through the priority switch.
    /// </summary>
    public void DisplayAnimalPlaced(Guid playerid, AnimalType animalType, int targetField, int amount, bool autoplaced)
    {
        TryDisplay(new DisplayAnimalPlacedCommand(playerid, animalType, targetField, amount, autoplaced));
    }

    public void DisplaySetMinAnimalToReproduce(Guid playerId, int value)
    {
        TryDisplay(new DisplaySetMinAnimalToReproduceCommand(playerId, value));
    }

    /// <summary>
    /// The dictionary is nested: the outer key is a field id, and the inner dictionary maps each
    /// AnimalType to a count for that field.
    /// </summary>
    public void DisplayAddAnimalCapacitiesToFreeNeighboursAction(Guid playerId, Dictionary<int, Dictionary<AnimalType, int>> changedfieldsdict)
    {
        TryDisplay(new DisplayAddAnimalCapacitiesToFreeNeighboursCommand(playerId, changedfieldsdict));
    }

    public void DisplayPlayerEarnScorePerNeighbourFieldWithBuildingAction(Guid playerId, int earnedscore)
    {
        TryDisplay(new DisplayPlayerEarnScorePerNeighbourFieldWithBuildingCommand(playerId, earnedscore));
    }

    public void DisplayPlayerEarnScoreByMinAnimalsAction(Guid playerId, int extrascore)
    {
        TryDisplay(new DisplayPlayerEarnScoreByMinAnimalsCommand(playerId, extrascore));
    }

    /// <summary>
    /// Passes an IAction instance, not plain values, so the command receives the action object
    /// itself.
    /// </summary>
    public void DisplayAddActionTimeActionToPlayer(Guid playerId, IAction newAction)
    {
        TryDisplay(new DisplayAddActionTimeActionToPlayerCommand(playerId, newAction));
    }

    public void InteractionPlayerPayChosenAnimal(List<AnimalType> animaltypes, Guid playerId)
    {
        TryDisplay(new InteractionPlayerPayChosenAnimalCommand(animaltypes, playerId));
    }

    /// <summary>
    /// The order is id, malus per building, total malus, then the building list, and the command
    /// constructor takes them in that same order.
    /// </summary>
    public void DisplayPlayerLostScorePerBuildingInRowAction(Guid id, int malusPerBuilding, int scoremalus,
        List<int> buildings)
    {
        TryDisplay(new DisplayPlayerLostScorePerBuildingInRowActionCommand(id, malusPerBuilding, scoremalus, buildings));
    }

    public void InteractionPlayerEarnChosenRessource(Guid playerId)
    {
        TryDisplay(new InteractionPlayerEarnChosenRessource(playerId));
    }

    public void DisplayAnimalRemoved(Guid playerId, AnimalType animalType, int targetField, int amount)
    {
        TryDisplay(new DisplayAnimalRemovedCommand(playerId, animalType, targetField, amount));
    }

    public void DisplayEndTurnReady(Guid playerid)
    {
        TryDisplay(new DisplayEndTurnReadyCommand(playerid));
    }

    /// <summary>
    /// The Request methods use TryRequest instead of TryDisplay. The listeners in RegisterListeners
    /// subscribe to message types with the matching Request names.
    /// </summary>
    public void RequestPlaceWorker(Guid playerid, ActionFieldType targetField)
    {
        TryRequest(new RequestPlaceWorkerCommand(playerid, targetField));
    }

    public void RequestEndAction(Guid playerId)
    {
        TryRequest(new RequestEndActionCommand(playerId));
    }

    public void RequestEndTurn(Guid playerId)
    {
        TryRequest(new RequestEndTurnCommand(playerId));
    }

    /// <summary>
    /// Amount comes before targetFarmField, both here and in the command constructor.
    /// </summary>
    public void RequestPlaceAnimal(Guid playerId, AnimalType animaltype, int amount, int targetFarmField)
    {
        TryRequest(new RequestPlaceAnimalCommand(playerId, animaltype, amount, targetFarmField));
    }

    /// <summary>
    /// The method takes targetField before amount, but the command constructor takes amount before
    /// targetField, so the two are swapped on the way in. Keep that order in mind when editing
    /// either side.
    /// </summary>
    public void RequestRemoveAnimal(Guid playerId, AnimalType animalType, int targetField, int amount)
    {
        TryRequest(new RequestRemoveAnimalCommand(playerId, animalType, amount, targetField));
    }

    public void RequestCompleteActionPlaceObject(Guid playerId, List<int> targetObjectIds)
    {
        TryRequest(new RequestCompleteActionPlaceObjectCommand(playerId, targetObjectIds));
    }

    public void RequestCompleteActionDone(Guid playerId)
    {
        TryRequest(new RequestCompleteActionDone(playerId));
    }

    public void RequestCompleteActionDirection(Guid playerId, BorderDirection targetDirection)
    {
        TryRequest(new RequestCompleteActionDirectionCommand(playerId, targetDirection));
    }

    public void RequestCompleteActionChooseRessource(Guid playerId, RessourceType targetRessourceType)
    {
        TryRequest(new RequestCompleteActionChooseRessource(playerId, targetRessourceType));
    }

    public void RequestCompleteActionChooseBuilding(Guid playerId, BuildingType targetBuildingType)
    {
        TryRequest(new RequestCompleteActionChooseBuilding(playerId, targetBuildingType));
    }

    public void RequestCompleteActionChooseAnimal(Guid playerId, AnimalType targetAnimalType)
    {
        TryRequest(new RequestCompleteActionChooseAnimal(playerId, targetAnimalType));
    }

    public void RequestCompleteActionOptional(Guid playerId, bool answer)
    {
        TryRequest(new RequestCompleteActionOptionalCommand(playerId, answer));
    }

    /// <summary>
    /// The hub is stored in GameHub before SetConnection receives it, so the connection and
    /// GetGameHub refer to the same instance. Assigning a new hub to GameHub without calling
    /// SetConnection again would leave the two apart.
    /// </summary>
    protected override void SetSpecificGameReferences()
    {
        // The assembly containing RequestCompleteActionChooseAnimalMessage is passed to
        // SetConnection together with the "abv" prefix, the same prefix given to the identity
        // manager on the next line.
        var messageAssembly = typeof(RequestCompleteActionChooseAnimalMessage).Assembly;
        ddNetIdentityManager.Instance.SetGamePrefix("abv");
        GameHub = new garvoVoGameABVHub();
        SRManager.@_.SetConnection<garvoVoGameABVHub>(messageAssembly, "abv", GameHub);

        // Points the shared BaseManagerHolder at the OnlinePlayManager singleton for these same
        // Game, Player and Statistics types.
        BaseManagerHolder.OnlinePlayManager = OnlinePlayManagerBase<Game, Player, Statistics>.Instance;
    }

    /// <summary>
    /// Ends the open game when time runs out. A gameid that is not the current game is ignored
    /// without a log. winnerid is an int, not a Guid: only the value 1 selects PlayerTwoID, and any
    /// other value, such as 0 or 2, keeps PlayerOneID. For example, winnerid 1 sends player two's
    /// id as the winner. regularwin and surrender are both false.
    /// </summary>
    public override void DisplayEndGameBecauseOfDueTime(int winnerid, Guid gameid, bool priority)
    {
        if (GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid == gameid)
        {
            var currentgame = GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data;
            // Player one is the default; only winnerid 1 changes it below.
            Guid winnerIdValue = currentgame.PlayerOneID;

            if (winnerid == 1)
            {
                winnerIdValue = GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data.PlayerTwoID;
            }
            // Score details and Score values are read from the Players entries keyed by the game's
            // two player ids.
            var scoreDetailPlayerOne = currentgame.Players[currentgame.PlayerOneID].ABVScoreDetail;
            var scoreDetailPlayerTwo = currentgame.Players[currentgame.PlayerTwoID].ABVScoreDetail;
            // The same priority switch as the methods below: true goes to TryDisplay, false to
            // TryInteraction.
            if (priority)
            {
                TryDisplay(new DisplayEndGameCommand(scoreDetailPlayerOne, scoreDetailPlayerTwo,
                    currentgame.Players[currentgame.PlayerOneID].Score, currentgame.Players[currentgame.PlayerTwoID].Score,
                    winnerIdValue, false, false));
            }
            else
            {

                TryInteraction(new DisplayEndGameCommand(scoreDetailPlayerOne, scoreDetailPlayerTwo,
                    currentgame.Players[currentgame.PlayerOneID].Score, currentgame.Players[currentgame.PlayerTwoID].Score,
                    winnerIdValue, false, false));
            }
        }
    }

    /// <summary>
    /// Returns the static hub, which is null until SetSpecificGameReferences has run.
    /// </summary>
    public override IGameHubBase GetGameHub()
    {
        return GameHub;
    }

    /// <summary>
    /// This is the first of the methods with a priority switch: true sends the command through
    /// TryDisplay, and false, the default, through TryInteraction. The listeners pass
    /// args.Priority, so each incoming message decides the route, while callers that omit the flag
    /// always get TryInteraction.
    /// </summary>
    public void DisplayEndAction(Guid playerId, bool priority = false)
    {
        if (priority)
        {
            TryDisplay(new DisplayEndActionCommand(playerId));
        }
        else
        {
            TryInteraction(new DisplayEndActionCommand(playerId));
        }
    }

    /// <summary>
    /// Same switch as DisplayEndAction; the command carries only the player id.
    /// </summary>
    public void DisplayEndTurn(Guid playerId, bool priority = false)
    {
        if (priority)
        {
            TryDisplay(new DisplayEndTurnCommand(playerId));
        }
        else
        {
            TryInteraction(new DisplayEndTurnCommand(playerId));
        }
    }

    /// <summary>
    /// Carries the chosen BorderDirection and uses the same priority switch; the
    /// RequestCompleteActionDirectionMessage listener calls it for the open game.
    /// </summary>
    public void DisplayCompleteActionDirection(Guid playerId, BorderDirection targetDirection, bool priority = false)
    {
        if (priority)
        {
            TryDisplay(new DisplayCompleteActionDirectionCommand(playerId, targetDirection));
        }
        else
        {
            TryInteraction(new DisplayCompleteActionDirectionCommand(playerId, targetDirection));
        }
    }

    /// <summary>
    /// targetField is the action field from the placement request. The same command object type is
    /// built on either branch.
    /// </summary>
    public void DisplayPlaceWorker(Guid playerId, ActionFieldType targetField, bool priority = false)
    {
        if (priority)
        {
            TryDisplay(new DisplayPlaceWorkerCommand(playerId, targetField));
        }
        else
        {
            TryInteraction(new DisplayPlaceWorkerCommand(playerId, targetField));
        }
    }

    /// <summary>
    /// targetObjectIds is the id list from the RequestCompleteActionPlaceObjectMessage, passed on
    /// as the same list.
    /// </summary>
    public void DisplayCompleteActionPlaceObject(Guid playerId, List<int> targetObjectIds, bool priority = false)
    {
        if (priority)
        {
            TryDisplay(new DisplayCompleteActionPlaceObjectCommand(playerId, targetObjectIds));
        }
        else
        {
            TryInteraction(new DisplayCompleteActionPlaceObjectCommand(playerId, targetObjectIds));
        }
    }

    /// <summary>
    /// Same switch; the RequestCompleteActionChooseBuildingMessage listener calls it with the
    /// message's BuildingType.
    /// </summary>
    public void DisplayCompleteActionChooseBuilding(Guid playerId, BuildingType targetBuildingType, bool priority = false)
    {
        if (priority)
        {
            TryDisplay(new DisplayCompleteActionChooseBuildingCommand(playerId, targetBuildingType));
        }
        else
        {
            TryInteraction(new DisplayCompleteActionChooseBuildingCommand(playerId, targetBuildingType));
        }
    }

    /// <summary>
    /// Same switch; the RequestCompleteActionChooseAnimalMessage listener calls it with the
    /// message's AnimalType.
    /// </summary>
    public void DisplayCompleteActionChooseAnimal(Guid playerId, AnimalType targetAnimalType, bool priority = false)
    {
        if (priority)
        {
            TryDisplay(new DisplayCompleteActionChooseAnimalCommand(playerId, targetAnimalType));
        }
        else
        {
            TryInteraction(new DisplayCompleteActionChooseAnimalCommand(playerId, targetAnimalType));
        }
    }

    /// <summary>
    /// answer is the yes or no reply to an optional action, forwarded unchanged on both branches.
    /// </summary>
    public void DisplayCompleteActionOptional(Guid playerId, bool answer, bool priority = false)
    {
        if (priority)
        {
            TryDisplay(new DisplayCompleteActionOptionalCommand(playerId, answer));
        }
        else
        {
            TryInteraction(new DisplayCompleteActionOptionalCommand(playerId, answer));
        }
    }

    /// <summary>
    /// The command class here has no Command suffix; the switch is otherwise the same as in its
    /// neighbours.
    /// </summary>
    public void DisplayCompleteActionChooseRessource(Guid playerId, RessourceType ressourceType, bool priority = false)
    {
        if (priority)
        {
            TryDisplay(new DisplayCompleteActionChooseRessource(playerId, ressourceType));
        }
        else
        {
            TryInteraction(new DisplayCompleteActionChooseRessource(playerId, ressourceType));
        }
    }

    /// <summary>
    /// Amount comes before targetFarmField, matching RequestPlaceAnimal and the command
    /// constructor.
    /// </summary>
    public void DisplayPlaceAnimal(Guid playerId, AnimalType animaltype, int amount, int targetFarmField, bool priority = false)
    {
        if (priority)
        {
            TryDisplay(new DisplayPlaceAnimalCommand(playerId, animaltype, amount, targetFarmField));
        }
        else
        {
            TryInteraction(new DisplayPlaceAnimalCommand(playerId, animaltype, amount, targetFarmField));
        }
    }

    /// <summary>
    /// Takes amount before targetFarmField, the reverse of the parameter order in
    /// DisplayAnimalRemoved and RequestRemoveAnimal. The RequestRemoveAnimalMessage listener passes
    /// msg.Amount, then msg.TargetFarmField, to match.
    /// </summary>
    public void DisplayRemoveAnimal(Guid playerId, AnimalType animaltype, int amount, int targetFarmField, bool priority = false)
    {
        if (priority)
        {
            TryDisplay(new DisplayRemoveAnimalCommand(playerId, animaltype, amount, targetFarmField));
        }
        else
        {
            TryInteraction(new DisplayRemoveAnimalCommand(playerId, animaltype, amount, targetFarmField));
        }
    }

    /// <summary>
    /// Same switch; the command carries only the player id.
    /// </summary>
    public void DisplayCompleteActionDone(Guid playerId, bool priority = false)
    {
        if (priority)
        {
            TryDisplay(new DisplayCompleteActionDoneCommand(playerId));
        }
        else
        {
            TryInteraction(new DisplayCompleteActionDoneCommand(playerId));
        }
    }

    /// <summary>
    /// actionType is a plain string, not an enum, and is forwarded unchanged both here and in
    /// DisplayAdditionalAction.
    /// </summary>
    public void RequestAdditionalAction(Guid playerid, string actionType)
    {
        TryRequest(new RequestAdditionalActionCommand(playerid, actionType));
    }

    /// <summary>
    /// Called by the RequestAdditionalActionMessage listener with the message's ActionType and
    /// args.Priority.
    /// </summary>
    public void DisplayAdditionalAction(Guid playerId, string actionType, bool priority = false)
    {
        if (priority)
        {
            TryDisplay(new DisplayAdditionalActionCommand(playerId, actionType));
        }
        else
        {
            TryInteraction(new DisplayAdditionalActionCommand(playerId, actionType));
        }
    }

    /// <summary>
    /// The method and message names spell Trough, while the command classes spell Through. istrough
    /// is forwarded as given.
    /// </summary>
    public void RequestCompleteMoveStallTrough(Guid playerId, int fromid, int toid, bool istrough)
    {
        TryRequest(new RequestCompleteMoveStallThroughCommand(playerId, fromid, toid, istrough));
    }

    /// <summary>
    /// The listener passes FromId, ToId and IsTrough straight from the message, in this order.
    /// </summary>
    public void DisplayCompleteMoveStallThrough(Guid playerId, int fromId, int toId, bool isThrough, bool priority = false)
    {
        if (priority)
        {
            TryDisplay(new DisplayCompleteMoveStallThroughCommand(playerId, fromId, toId, isThrough));
        }
        else
        {
            TryInteraction(new DisplayCompleteMoveStallThroughCommand(playerId, fromId, toId, isThrough));
        }
    }

    /// <summary>
    /// Stores the second entry of AIHolder.Instance.SelectedAIIndex in AIIndexBeforeTutorial before
    /// the tutorial command is handed over, so the value from before the tutorial is kept. Indexing
    /// with 1 needs at least two entries.
    /// </summary>
    public void DisplayStartTutorial(int checkpoint)
    {
        MainGameScreenManager.Instance.AIIndexBeforeTutorial = AIHolder.Instance.SelectedAIIndex[1];
        TryDisplay(new DisplayStartTutorialCommand(checkpoint));
    }

    /// <summary>
    /// Private; only the AnimalSnapshotMessage listener calls it, and it passes the whole message
    /// into the command.
    /// </summary>
    private void DisplayApplySnapshot(AnimalSnapshotMessage msg, bool priority)
    {
        if (priority)
        {
            TryDisplay(new DisplayApplySnapshotCommand(msg));
        }
        else
        {
            TryInteraction(new DisplayApplySnapshotCommand(msg));
        }
    }

    /// <summary>
    /// Registers one listener per incoming message type on LPManager. Apart from the snapshot and
    /// surrender listeners, every handler follows the same steps: cast args.Message, check that the
    /// game is held locally, and then either apply the move to a background game's data or replay
    /// it on screen.
    /// </summary>
    protected override void RegisterListeners()
    {
        LPManager.@_.AddListener(typeof(RequestCompleteActionChooseAnimalMessage), (sender, args) =>
        {
            var msg = (RequestCompleteActionChooseAnimalMessage)args.Message;
            // Games holds every game the client knows. A message with any other GameId falls
            // through to the log in the else branch and changes nothing.
            if (GameHolderBase<Game, Player, Statistics>.@_.Games.ContainsKey(msg.GameId))
            {
                // This branch handles a held game that is not the open one.
                if (msg.GameId != GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid)
                {
                    // The rules run on the stored Data with a fresh ABVDummyMessageManager in
                    // place of this manager, so the rules report to the dummy instead of to the
                    // screen.
                    GameLogicController.CompleteActionChooseAnimal(GameHolderBase<Game, Player, Statistics>.@_.Games[msg.GameId].Data, msg.PlayerId, msg.AnimalType, new ABVDummyMessageManager());
                    // A CurrentGameGuid of Guid.Empty means no game is open, so the menu refreshes
                    // that game's entry; otherwise another game is open, and GoToNextGameManager
                    // refreshes its data instead.
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(msg.GameId);
                    }
                    else
                    {
                        GoToNextGameManager.@_.UpdateData();
                    }
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == msg.GameId)
                    {
                        // For the open game, the move is only shown: the priority method is called
                        // with args.Priority, and this handler does not call GameLogicController.
                        DisplayCompleteActionChooseAnimal(msg.PlayerId, msg.AnimalType, args.Priority);
                    }
                }
            }
            else
            {
                // Every listener logs the same text, and it does not include the GameId.
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        LPManager.@_.AddListener(typeof(RequestCompleteActionChooseBuildingMessage), (sender, args) =>
        {
            var msg = (RequestCompleteActionChooseBuildingMessage)args.Message;
            if (GameHolderBase<Game, Player, Statistics>.@_.Games.ContainsKey(msg.GameId))
            {
                if (msg.GameId != GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid)
                {
                    // Same flow as the animal listener, with msg.BuildingType as the choice.
                    GameLogicController.CompleteActionChooseBuilding(GameHolderBase<Game, Player, Statistics>.@_.Games[msg.GameId].Data, msg.PlayerId, msg.BuildingType, new ABVDummyMessageManager());
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(msg.GameId);
                    }
                    else
                    {
                        GoToNextGameManager.@_.UpdateData();
                    }
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == msg.GameId)
                    {
                        DisplayCompleteActionChooseBuilding(msg.PlayerId, msg.BuildingType, args.Priority);
                    }
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        LPManager.@_.AddListener(typeof(RequestCompleteActionChooseRessourceMessage), (sender, args) =>
        {
            var msg = (RequestCompleteActionChooseRessourceMessage)args.Message;
            if (GameHolderBase<Game, Player, Statistics>.@_.Games.ContainsKey(msg.GameId))
            {
                if (msg.GameId != GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid)
                {
                    // Same flow, with msg.RessourceType passed to CompleteActionChooseRessource.
                    GameLogicController.CompleteActionChooseRessource(GameHolderBase<Game, Player, Statistics>.@_.Games[msg.GameId].Data, msg.PlayerId, msg.RessourceType, new ABVDummyMessageManager());
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(msg.GameId);
                    }
                    else
                    {
                        GoToNextGameManager.@_.UpdateData();
                    }
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == msg.GameId)
                    {
                        DisplayCompleteActionChooseRessource(msg.PlayerId, msg.RessourceType, args.Priority);
                    }
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        LPManager.@_.AddListener(typeof(RequestCompleteActionDirectionMessage), (sender, args) =>
        {
            var msg = (RequestCompleteActionDirectionMessage)args.Message;
            if (GameHolderBase<Game, Player, Statistics>.@_.Games.ContainsKey(msg.GameId))
            {
                if (msg.GameId != GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid)
                {
                    // The message's BorderDirection feeds CompleteActionChooseDirection; the
                    // on-screen path uses DisplayCompleteActionDirection.
                    GameLogicController.CompleteActionChooseDirection(GameHolderBase<Game, Player, Statistics>.@_.Games[msg.GameId].Data, msg.PlayerId, msg.BorderDirection, new ABVDummyMessageManager());
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(msg.GameId);
                    }
                    else
                    {
                        GoToNextGameManager.@_.UpdateData();
                    }
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == msg.GameId)
                    {
                        DisplayCompleteActionDirection(msg.PlayerId, msg.BorderDirection, args.Priority);
                    }
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        LPManager.@_.AddListener(typeof(RequestCompleteActionDoneMessage), (sender, args) =>
        {
            var msg = (RequestCompleteActionDoneMessage)args.Message;
            if (GameHolderBase<Game, Player, Statistics>.@_.Games.ContainsKey(msg.GameId))
            {
                if (msg.GameId != GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid)
                {
                    // This message carries no choice, only the player id.
                    GameLogicController.CompleteActionDone(GameHolderBase<Game, Player, Statistics>.@_.Games[msg.GameId].Data, msg.PlayerId, new ABVDummyMessageManager());
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(msg.GameId);
                    }
                    else
                    {
                        GoToNextGameManager.@_.UpdateData();
                    }
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == msg.GameId)
                    {
                        DisplayCompleteActionDone(msg.PlayerId, args.Priority);
                    }
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        LPManager.@_.AddListener(typeof(RequestCompleteActionPlaceObjectMessage), (sender, args) =>
        {
            var msg = (RequestCompleteActionPlaceObjectMessage)args.Message;
            if (GameHolderBase<Game, Player, Statistics>.@_.Games.ContainsKey(msg.GameId))
            {
                if (msg.GameId != GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid)
                {
                    // The TargetObjectIds list goes to CompleteActionPlaceObjects, the plural form
                    // of the name used on the on-screen path.
                    GameLogicController.CompleteActionPlaceObjects(GameHolderBase<Game, Player, Statistics>.@_.Games[msg.GameId].Data, msg.PlayerId, msg.TargetObjectIds, new ABVDummyMessageManager());
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(msg.GameId);
                    }
                    else
                    {
                        GoToNextGameManager.@_.UpdateData();
                    }
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == msg.GameId)
                    {
                        DisplayCompleteActionPlaceObject(msg.PlayerId, msg.TargetObjectIds, args.Priority);
                    }
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        LPManager.@_.AddListener(typeof(RequestEndActionMessage), (sender, args) =>
        {
            var msg = (RequestEndActionMessage)args.Message;
            if (GameHolderBase<Game, Player, Statistics>.@_.Games.ContainsKey(msg.GameId))
            {
                if (msg.GameId != GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid)
                {
                    // EndAction on the background game; the open game uses DisplayEndAction with
                    // the message's priority.
                    GameLogicController.EndAction(GameHolderBase<Game, Player, Statistics>.@_.Games[msg.GameId].Data, msg.PlayerId, new ABVDummyMessageManager());
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(msg.GameId);
                    }
                    else
                    {
                        GoToNextGameManager.@_.UpdateData();
                    }
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == msg.GameId)
                    {
                        DisplayEndAction(msg.PlayerId, args.Priority);
                    }
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        LPManager.@_.AddListener(typeof(RequestEndTurnMessage), (sender, args) =>
        {
            var msg = (RequestEndTurnMessage)args.Message;
            if (GameHolderBase<Game, Player, Statistics>.@_.Games.ContainsKey(msg.GameId))
            {
                if (msg.GameId != GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid)
                {
                    // EndTurn on the background game; the open game uses DisplayEndTurn.
                    GameLogicController.EndTurn(GameHolderBase<Game, Player, Statistics>.@_.Games[msg.GameId].Data, msg.PlayerId, new ABVDummyMessageManager());
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(msg.GameId);
                    }
                    else
                    {
                        GoToNextGameManager.@_.UpdateData();
                    }
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == msg.GameId)
                    {
                        DisplayEndTurn(msg.PlayerId, args.Priority);
                    }
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        LPManager.@_.AddListener(typeof(RequestPlaceAnimalMessage), (sender, args) =>
        {
            var msg = (RequestPlaceAnimalMessage)args.Message;
            if (GameHolderBase<Game, Player, Statistics>.@_.Games.ContainsKey(msg.GameId))
            {
                if (msg.GameId != GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid)
                {
                    // PlaceAnimal takes TargetFarmField before Amount, plus a trailing false,
                    // while the display call below takes Amount first.
                    GameLogicController.PlaceAnimal(GameHolderBase<Game, Player, Statistics>.@_.Games[msg.GameId].Data, msg.PlayerId, msg.AnimalType, msg.TargetFarmField, msg.Amount, new ABVDummyMessageManager(), false);
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(msg.GameId);
                    }
                    else
                    {
                        GoToNextGameManager.@_.UpdateData();
                    }
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == msg.GameId)
                    {
                        DisplayPlaceAnimal(msg.PlayerId, msg.AnimalType, msg.Amount, msg.TargetFarmField, args.Priority);
                    }
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        LPManager.@_.AddListener(typeof(RequestPlaceWorkerMessage), (sender, args) =>
        {
            var msg = (RequestPlaceWorkerMessage)args.Message;
            if (GameHolderBase<Game, Player, Statistics>.@_.Games.ContainsKey(msg.GameId))
            {
                if (msg.GameId != GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid)
                {
                    // PlaceWorker takes the target field before the player id, unlike the other
                    // controller calls in these listeners.
                    GameLogicController.PlaceWorker(GameHolderBase<Game, Player, Statistics>.@_.Games[msg.GameId].Data, msg.TargetField, msg.PlayerId, new ABVDummyMessageManager());
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(msg.GameId);
                    }
                    else
                    {
                        GoToNextGameManager.@_.UpdateData();
                    }
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == msg.GameId)
                    {
                        DisplayPlaceWorker(msg.PlayerId, msg.TargetField, args.Priority);
                    }
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        LPManager.@_.AddListener(typeof(RequestRemoveAnimalMessage), (sender, args) =>
        {
            var msg = (RequestRemoveAnimalMessage)args.Message;
            if (GameHolderBase<Game, Player, Statistics>.@_.Games.ContainsKey(msg.GameId))
            {
                if (msg.GameId != GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid)
                {
                    // RemoveAnimal takes TargetFarmField before Amount; the display call below
                    // reverses them to fit its own signature.
                    GameLogicController.RemoveAnimal(GameHolderBase<Game, Player, Statistics>.@_.Games[msg.GameId].Data, msg.PlayerId, msg.AnimalType, msg.TargetFarmField, msg.Amount, new ABVDummyMessageManager());
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(msg.GameId);
                    }
                    else
                    {
                        GoToNextGameManager.@_.UpdateData();
                    }
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == msg.GameId)
                    {
                        DisplayRemoveAnimal(msg.PlayerId, msg.AnimalType, msg.Amount, msg.TargetFarmField, args.Priority);
                    }
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        LPManager.@_.AddListener(typeof(RequestAdditionalActionMessage), (sender, args) =>
        {
            var msg = (RequestAdditionalActionMessage)args.Message;
            if (GameHolderBase<Game, Player, Statistics>.@_.Games.ContainsKey(msg.GameId))
            {
                if (msg.GameId != GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid)
                {
                    // ActionType stays a string on both paths.
                    GameLogicController.AdditionalAction(GameHolderBase<Game, Player, Statistics>.@_.Games[msg.GameId].Data, msg.PlayerId, msg.ActionType, new ABVDummyMessageManager());
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(msg.GameId);
                    }
                    else
                    {
                        GoToNextGameManager.@_.UpdateData();
                    }
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == msg.GameId)
                    {
                        DisplayAdditionalAction(msg.PlayerId, msg.ActionType, args.Priority);
                    }
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        LPManager.@_.AddListener(typeof(RequestCompleteMoveStallTroughMessage), (sender, args) =>
        {
            var msg = (RequestCompleteMoveStallTroughMessage)args.Message;
            if (GameHolderBase<Game, Player, Statistics>.@_.Games.ContainsKey(msg.GameId))
            {
                if (msg.GameId != GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid)
                {
                    // FromId, ToId and IsTrough reach CompleteActionMoveStallTrough in the same
                    // order as the display call below.
                    GameLogicController.CompleteActionMoveStallTrough(GameHolderBase<Game, Player, Statistics>.@_.Games[msg.GameId].Data,
                        msg.PlayerId, msg.FromId, msg.ToId, msg.IsTrough, new ABVDummyMessageManager());
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(msg.GameId);
                    }
                    else
                    {
                        GoToNextGameManager.@_.UpdateData();
                    }
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == msg.GameId)
                    {
                        DisplayCompleteMoveStallThrough(msg.PlayerId, msg.FromId, msg.ToId, msg.IsTrough, args.Priority);
                    }
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        LPManager.@_.AddListener(typeof(RequestCompleteActionOptionalMessage), (sender, args) =>
        {
            var msg = (RequestCompleteActionOptionalMessage)args.Message;
            if (GameHolderBase<Game, Player, Statistics>.@_.Games.ContainsKey(msg.GameId))
            {
                if (msg.GameId != GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid)
                {
                    // Answer is the optional action's boolean reply, passed to
                    // CompleteActionOptional.
                    GameLogicController.CompleteActionOptional(GameHolderBase<Game, Player, Statistics>.@_.Games[msg.GameId].Data, msg.PlayerId, msg.Answer, new ABVDummyMessageManager());
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(msg.GameId);
                    }
                    else
                    {
                        GoToNextGameManager.@_.UpdateData();
                    }
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid == msg.GameId)
                    {
                        DisplayCompleteActionOptional(msg.PlayerId, msg.Answer, args.Priority);
                    }
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        // Snapshots are only shown and never applied to data here. A snapshot for a held game that
        // is not open is dropped without a log, and one for an unknown game is logged.
        LPManager.@_.AddListener(typeof(AnimalSnapshotMessage), (sender, args) =>
        {
            var msg = (AnimalSnapshotMessage)args.Message;

            if (GameHolderBase<Game, Player, Statistics>.@_.Games.ContainsKey(msg.GameId))
            {
                if (msg.GameId == GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid)
                {
                    DisplayApplySnapshot(msg, args.Priority);
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        // The opponent gave up: the open game ends through the rules, as it did on the opponent's
        // screen. A game that is not open is fetched anew when its ranking arrives.
        LPManager.@_.AddListener(typeof(SurrenderMessage), (sender, args) =>
        {
            var msg = (SurrenderMessage)args.Message;
            // There is no Games.ContainsKey check; the Games lookup runs only when the message
            // names the open game, and a surrender for any other game is ignored here.
            if (msg.GameId == GameHolderBase<Game, Player, Statistics>.@_.CurrentGameGuid)
            {
                // This manager itself is passed, not an ABVDummyMessageManager, so whatever the
                // bridge reports goes to this manager.
                GameControllerBridge.Surrender(GameHolderBase<Game, Player, Statistics>.@_.Games[msg.GameId].Data, msg.PlayerId, this);
            }
        });
    }
}
