using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.ABV.Messages.Messages;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;
using ddNet.Logic.ABV.Model.Preconditions;
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.Logic.ABV.Controllers
{
    /// <summary>
    /// Part 2: the answers to the prompts the actions open (CompleteAction*), the optional actions
    /// of buildings (AdditionalAction), and the game's buildings and field actions.
    /// </summary>
    public partial class GameLogicController
    {
        /// <summary>
        /// The fences that cost resources are bought at this price each (the expansion field).
        /// </summary>
        private static readonly Dictionary<RessourceType, int> FencePrice = new Dictionary<RessourceType, int> { { RessourceType.Wood, 1 } };

        /// <summary>
        /// A trough that is not free costs this (less the player's discounts).
        /// </summary>
        private static readonly Dictionary<RessourceType, int> TroughPrice = new Dictionary<RessourceType, int> { { RessourceType.Wood, 1 } };

        /// <summary>
        /// The ids of fields (a building, trough or stall upgrade) or borders (fences) the open
        /// prompt asked for.
        /// </summary>
        public static void CompleteActionPlaceObjects(Game game, Guid playerId, List<int> targetObjectIds, IABVMessageManager mm)
        {
            var ids = targetObjectIds == null ? new List<int>() : new List<int>(targetObjectIds);
            Answer(game, playerId, ReplyType.PlaceObject, (a, p) => a.PlaceObjects(game, p, ids, mm),
                new RequestCompleteActionPlaceObjectMessage { GameId = game.Id, PlayerId = playerId, TargetObjectIds = ids }, mm);
        }

        /// <summary>
        /// The player leaves the rest of the open step undone (no expansion, no more fences or
        /// troughs, no move); refused where the step must be answered. When this finishes the
        /// action, DisplayEndTurnReady reports it before the turn goes on.
        /// </summary>
        public static void CompleteActionDone(Game game, Guid playerId, IABVMessageManager mm)
        {
            Answer(game, playerId, null, (a, p) => a.Done(game, p, mm),
                new RequestCompleteActionDoneMessage { GameId = game.Id, PlayerId = playerId }, mm, () => mm.DisplayEndTurnReady(playerId));
        }

        /// <summary>
        /// The side the farm grows on.
        /// </summary>
        public static void CompleteActionChooseDirection(Game game, Guid playerId, BorderDirection direction, IABVMessageManager mm)
        {
            Answer(game, playerId, ReplyType.Direction, (a, p) => a.ChooseDirection(game, p, direction, mm),
                new RequestCompleteActionDirectionMessage { GameId = game.Id, PlayerId = playerId, BorderDirection = direction }, mm);
        }

        /// <summary>
        /// A resource: the one earned, or wood or stone to pay a WoodStone cost with.
        /// </summary>
        public static void CompleteActionChooseRessource(Game game, Guid playerId, RessourceType ressourceType, IABVMessageManager mm)
        {
            Answer(game, playerId, ReplyType.Ressource, (a, p) => a.ChooseRessource(game, p, ressourceType, mm),
                new RequestCompleteActionChooseRessourceMessage { GameId = game.Id, PlayerId = playerId, RessourceType = ressourceType }, mm);
        }

        /// <summary>
        /// An animal kind: the one earned or the one paid.
        /// </summary>
        public static void CompleteActionChooseAnimal(Game game, Guid playerId, AnimalType animalType, IABVMessageManager mm)
        {
            Answer(game, playerId, ReplyType.Animal, (a, p) => a.ChooseAnimal(game, p, animalType, mm),
                new RequestCompleteActionChooseAnimalMessage { GameId = game.Id, PlayerId = playerId, AnimalType = animalType }, mm);
        }

        /// <summary>
        /// The special building chosen on a special-building field.
        /// </summary>
        public static void CompleteActionChooseBuilding(Game game, Guid playerId, BuildingType buildingType, IABVMessageManager mm)
        {
            Answer(game, playerId, ReplyType.Building, (a, p) => a.ChooseBuilding(game, p, buildingType, mm),
                new RequestCompleteActionChooseBuildingMessage { GameId = game.Id, PlayerId = playerId, BuildingType = buildingType }, mm);
        }

        /// <summary>
        /// Yes or no to an optional step.
        /// </summary>
        public static void CompleteActionOptional(Game game, Guid playerId, bool answer, IABVMessageManager mm)
        {
            Answer(game, playerId, ReplyType.Optional, (a, p) => a.Optional(game, p, answer, mm),
                new RequestCompleteActionOptionalMessage { GameId = game.Id, PlayerId = playerId, Answer = answer }, mm);
        }

        /// <summary>
        /// Moves a trough (isTrough) or a stall from one field of the player's farm to another.
        /// </summary>
        public static void CompleteActionMoveStallTrough(Game game, Guid playerId, int fromId, int toId, bool isTrough, IABVMessageManager mm)
        {
            Answer(game, playerId, ReplyType.MoveStallTrough, (a, p) => a.MoveStallTrough(game, p, fromId, toId, isTrough, mm),
                new RequestCompleteMoveStallTroughMessage { GameId = game.Id, PlayerId = playerId, FromId = fromId, ToId = toId, IsTrough = isTrough }, mm);
        }

        /// <summary>
        /// The current player uses one of their optional actions (Player.AdditionalActions), named
        /// by its LocaCode (or by the building's name), in their work turn while no prompt is open
        /// and its preconditions hold. When it is finished the player goes on where they were (see
        /// Close).
        /// </summary>
        public static void AdditionalAction(Game game, Guid playerId, string actionType, IABVMessageManager mm)
        {
            if (!InWorkTurn(game, playerId) || game.PlayerRoundDescriptions[playerId].ActionToComplete != null)
            {
                return;
            }
            var player = game.Players[playerId];
            var action = player.AdditionalActions.OfType<OptionalAction>()
                .FirstOrDefault(o => o.LocaCode == actionType || o.LocaCode == "Optional_" + actionType);
            if (action == null || action.Action == null || !PreconditionController.AllMet(action.Preconditions, game, player))
            {
                return;
            }
            Record(game, new RequestAdditionalActionMessage { GameId = game.Id, PlayerId = playerId, ActionType = actionType });
            game.PlayerRoundDescriptions[playerId].RootAction = null;
            if (action.Execute(game, player, mm))
            {
                Close(game, player, action, mm);
            }
        }

        /// <summary>
        /// Hands an answer to the player's open prompt. Refused (nothing changes, the prompt stays
        /// open) when the game is over, there is no such prompt, it waits for another kind of
        /// answer (expected null: any kind), or the action refuses it. An allowed answer is recorded;
        /// when it finishes the action the prompt closes.
        /// </summary>
        private static void Answer(Game game, Guid playerId, ReplyType? expected, Func<ActionBase, Player, AnswerResult> answer,
            ddNetMessageBase move, IABVMessageManager mm, Action finished = null)
        {
            PlayerRoundDescription description;
            if (game.MetaGameInfos.GameEnded || !game.Players.ContainsKey(playerId)
                || !game.PlayerRoundDescriptions.TryGetValue(playerId, out description))
            {
                return;
            }
            var root = (description.RootAction ?? description.ActionToComplete) as ActionBase;
            if (description.ActionToComplete == null || root == null || (expected.HasValue && description.ReplyType != expected.Value))
            {
                return;
            }
            var player = game.Players[playerId];
            var result = root.Dispatch(a => answer(a, player), game, player, mm);
            if (result == AnswerResult.Refused)
            {
                return;
            }
            Record(game, move);
            if (result == AnswerResult.Open)
            {
                return;
            }
            description.RootAction = null;
            finished?.Invoke();
            Close(game, player, root, mm);
        }

        /// <summary>
        /// The action is finished: the prompt closes and the player goes on with their turn. After
        /// the worker's action, its next part runs or the action is done (FinishAction); after an
        /// optional action the player gets back the worker to place (DisplayWorkPhase) or, with the
        /// worker's action done, their controls (DisplayPlayerControls).
        /// </summary>
        private static void Close(Game game, Player player, ActionBase root, IABVMessageManager mm)
        {
            var description = game.PlayerRoundDescriptions[player.Id];
            if (!(root is OptionalAction))
            {
                FinishAction(game, player, mm);
                return;
            }
            description.ActionToComplete = null;
            description.ReplyType = ReplyType.None;
            if (description.WorkerPlaced)
            {
                mm.DisplayPlayerControls(player.Id);
            }
            else
            {
                mm.DisplayWorkPhase(player.Id, true);
            }
        }

        /// <summary>
        /// The building table of the game and the special buildings to be had: the base game's and
        /// the selected expansion buildings.
        /// </summary>
        static partial void SetUpBuildings(Game game, List<string> selectedBuildings)
        {
            game.AllBuildings = BuildingController.CreateAllBuildings(selectedBuildings);
            game.AvailableBuildings = BuildingController.SpecialBuildings(game.AllBuildings);
        }

        /// <summary>
        /// The actions of the troughs field, the stall field (upgrading stalls or building one),
        /// the expansion field (expanding the farm or placing fences) and the two special-building
        /// fields.
        /// </summary>
        static partial void SetUpActionFieldActions(Game game)
        {
            SetAction(game, ActionFieldType.FutterTrog, new PlaceFutterTrogAction
            {
                PayDictionary = new Dictionary<RessourceType, int>(TroughPrice),
                Preconditions = new List<IPrecondition> { new SupplyLeftPrecondition { Supply = ActionFieldType.FutterTrog } }
            });
            SetAction(game, ActionFieldType.Stallstallung, new ChoiceAction
            {
                LocaCode = "Optional_Stallung",
                Yes = BuildingController.CreateBuildAction(game, BuildingType.Stallung),
                No = BuildingController.CreateBuildAction(game, BuildingType.Stall)
            });
            SetAction(game, ActionFieldType.EarnFarmFields, new ChoiceAction
            {
                LocaCode = "Optional_EarnFarmFields",
                Yes = new EarnFarmFieldsAction
                {
                    Preconditions = new List<IPrecondition> { new SupplyLeftPrecondition { Supply = ActionFieldType.EarnFarmFields } }
                },
                No = new PlaceBorderAction { PayDictionary = new Dictionary<RessourceType, int>(FencePrice) }
            });
            foreach (var slot in new[] { ActionFieldType.Fortress, ActionFieldType.SpecialBuilding })
            {
                SetAction(game, slot, new ChooseSpecialBuildingAction
                {
                    Preconditions = new List<IPrecondition> { new BuildingAvailablePrecondition() }
                });
            }
        }

        private static void SetAction(Game game, ActionFieldType fieldType, params ActionBase[] actions)
        {
            ActionField field;
            if (game.ActionFields.TryGetValue(fieldType, out field))
            {
                foreach (var action in actions)
                {
                    action.ActionFieldType = fieldType;
                }
                field.OnUseAction = new List<IAction>(actions);
            }
        }

        /// <summary>
        /// What building effects give at scoring (points per resource held, per full set of
        /// animals).
        /// </summary>
        static partial void CalculateBuildingEffectScore(Game game, Player player, ref float buildingScore)
        {
            buildingScore += BuildingController.EffectScoreAtScoring(game, player);
        }
    }
}
