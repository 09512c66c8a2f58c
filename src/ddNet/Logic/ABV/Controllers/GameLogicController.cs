using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ddNet.BaseLogic.BaseController;
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.ABV.Messages.Messages;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;
using ddNet.Logic.ABV.Model.Preconditions;
using ddNet.Logic.Base.ddNetMessaging;
using Newtonsoft.Json;

namespace ddNet.Logic.ABV.Controllers
{
    /// <summary>
    /// The game's rules: a new game, the rounds with their fill, work and breeding phases, the
    /// moves of the players, the score and the end. Every move is checked first; a move the rules
    /// do not allow changes nothing. What happens is reported through the IABVMessageManager
    /// callbacks, and each allowed move is recorded in the game's TurnSteps.
    /// </summary>
    public class GameLogicController
    {
        /// <summary>
        /// What each village field gets in every fill phase.
        /// </summary>
        private static readonly Dictionary<ActionFieldType, RessourcePool> Refills = new Dictionary<ActionFieldType, RessourcePool>
        {
            { ActionFieldType.Forestry, Refill(wood: 3) },
            { ActionFieldType.Farm, Refill(wood: 1) },
            { ActionFieldType.CollectionSite, Refill(stone: 1) },
            { ActionFieldType.Quarry, Refill(stone: 2) },
            { ActionFieldType.FutterTrog, Refill() },
            { ActionFieldType.Stallstallung, Refill() },
            { ActionFieldType.EarnFarmFields, Refill(borders: 1) },
            { ActionFieldType.ClayPit, Refill(reed: 1, sheep: 1) },
            { ActionFieldType.Breeding, Refill(pig: 1, sheep: 1) },
            { ActionFieldType.Swamp, Refill(cow: 1, pig: 1) },
            { ActionFieldType.Fishing, Refill(horse: 1, sheep: 1) },
            { ActionFieldType.Fortress, Refill() },
            { ActionFieldType.SpecialBuilding, Refill() }
        };

        /// <summary>
        /// The number of one kind of animal that earns the kind's bonus at the end; fewer than
        /// AnimalMalusBelow of a kind cost AnimalMalus.
        /// </summary>
        private static readonly Dictionary<AnimalType, int> AnimalBonusThresholds = new Dictionary<AnimalType, int>
        {
            { AnimalType.Sheep, 13 },
            { AnimalType.Pig, 11 },
            { AnimalType.Cow, 10 },
            { AnimalType.Horse, 9 }
        };

        private const float AnimalBonus = 3f;

        private const int AnimalMalusBelow = 3;

        private const float AnimalMalus = -3f;

        /// <summary>
        /// Points for an expansion column whose three fields are all used.
        /// </summary>
        private const float FilledExpansionScore = 3f;

        /// <summary>
        /// Columns of three fields a farm starts with; the dwelling stands on the bottom field of
        /// the second (the farm's FirstTopField).
        /// </summary>
        private const int StartColumns = 4;

        /// <summary>The animal kinds a farm keeps (every kind but Any).</summary>
        internal static readonly AnimalType[] AnimalKinds = { AnimalType.Sheep, AnimalType.Pig, AnimalType.Cow, AnimalType.Horse };

        /// <summary>
        /// The fences that cost resources are bought at this price each (the expansion field).
        /// </summary>
        private static readonly Dictionary<RessourceType, int> FencePrice = new Dictionary<RessourceType, int> { { RessourceType.Wood, 1 } };

        /// <summary>
        /// A trough that is not free costs this (less the player's discounts).
        /// </summary>
        private static readonly Dictionary<RessourceType, int> TroughPrice = new Dictionary<RessourceType, int> { { RessourceType.Wood, 1 } };

        private static readonly JsonSerializerSettings StateSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        private static RessourcePool Refill(int wood = 0, int stone = 0, int reed = 0, int sheep = 0, int pig = 0, int cow = 0, int horse = 0, int borders = 0)
        {
            var pool = new RessourcePool { Borders = borders };
            pool.Ressources[RessourceType.Wood] = wood;
            pool.Ressources[RessourceType.Stone] = stone;
            pool.Ressources[RessourceType.Reed] = reed;
            pool.Animals[AnimalType.Sheep] = sheep;
            pool.Animals[AnimalType.Pig] = pig;
            pool.Animals[AnimalType.Cow] = cow;
            pool.Animals[AnimalType.Horse] = horse;
            return pool;
        }

        #region new game

        /// <summary>
        /// A new game: the players in list order (the first is player one and starts), each with a
        /// farm of StartColumns columns and the dwelling, every village field with an empty pool,
        /// the supplies, the rounds and workers, and the buildings in play (the special buildings
        /// of the base game and the selected ones of the expansion). Round -1 until the first fill
        /// phase (StartGame or FillPhase).
        /// </summary>
        public static Game CreateNewGame(GameType gameType, List<PlayerIdNamePic> players, Guid gameId, int turnTime,
            int farmFieldExpansions, int stallStallungen, int futterTrogCount, int roundAmount, int workersAmount,
            List<string> selectedBuildings)
        {
            var game = new Game
            {
                Id = gameId,
                PlayerOneID = players[0].Id,
                PlayerTwoID = players[1].Id,
                StartPlayer = players[0].Id,
                CurrentPlayer = players[0].Id,
                CurrentRound = -1,
                GamePhase = GamePhase.WorkPhase,
                FutterTrogLeft = futterTrogCount,
                StallStallungLeft = stallStallungen,
                EarnFarmFieldsLeft = farmFieldExpansions,
                RoundAmount = roundAmount,
                MetaGameInfos = new MetaGameInfos
                {
                    GameType = gameType,
                    TimeForTurn = TimeSpan.FromMinutes(turnTime)
                },
                NetworkGameInfos = new NetworkGameInfos()
            };
            foreach (var seat in players.Take(2))
            {
                var player = new Player
                {
                    Id = seat.Id,
                    Name = seat.Name,
                    ImageUrl = seat.ImageUrl,
                    WorkerPerRound = workersAmount
                };
                game.Players[seat.Id] = player;
                game.PlayerGuidsSorted.Add(seat.Id);
                game.PlayerRoundDescriptions[seat.Id] = new PlayerRoundDescription();
                CreateFarm(game, player.Farm);
            }
            foreach (var fieldType in Refills.Keys)
            {
                game.ActionFields[fieldType] = new ActionField();
            }
            SetUpBuildings(game, selectedBuildings ?? new List<string>());
            SetUpActionFieldActions(game);
            foreach (var player in game.Players.Values)
            {
                if (player.Farm.Buildings.Count == 0)
                {
                    player.Farm.Buildings[BuildingType.Wohnhuette] = new List<int> { player.Farm.FirstTopFieldId };
                }
                FarmController.RecalculateAnimalCapacity(player.Farm, game, true);
            }
            game.TurnSteps.Add(new TurnStep { StartState = SaveState(game) });
            return game;
        }

        /// <summary>
        /// Fills game.AllBuildings (the building table) and game.AvailableBuildings (the special
        /// buildings in play: the base game's and the selected ones by BuildingType name).
        /// </summary>
        private static void SetUpBuildings(Game game, List<string> selectedBuildings)
        {
            game.AllBuildings = BuildingController.CreateAllBuildings(selectedBuildings);
            game.AvailableBuildings = BuildingController.SpecialBuildings(game.AllBuildings);
        }

        /// <summary>
        /// Sets ActionField.OnUseAction of the fields that do more than hand over a pool: the
        /// troughs field, the stall field (upgrading stalls or building one), the expansion field
        /// (expanding the farm or placing fences) and the two special-building fields.
        /// </summary>
        private static void SetUpActionFieldActions(Game game)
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

        private static void CreateFarm(Game game, Farm farm)
        {
            var first = FarmController.AddColumn(game, farm, null, BorderDirection.Right);
            var column = first;
            for (var i = 1; i < StartColumns; i++)
            {
                column = FarmController.AddColumn(game, farm, column, BorderDirection.Right);
                if (i == 1)
                {
                    farm.FirstTopFieldId = column.Id;
                }
            }
            farm.FarmFields[farm.FirstTopFieldId].Building = BuildingType.Wohnhuette;
        }

        /// <summary>
        /// Starts a game that has not begun yet with its first fill phase; a game under way is
        /// left as it is.
        /// </summary>
        public void StartGame(Game game, IMessageManagerBase mm)
        {
            if (game.CurrentRound == -1 && !game.MetaGameInfos.GameEnded)
            {
                FillPhase(game, (IABVMessageManager)mm);
            }
        }

        #endregion

        #region rounds

        /// <summary>
        /// Begins the next round: every village field gets its refill, every player their workers,
        /// the start player (or the other one, when the start player has no workers) begins the
        /// work phase.
        /// </summary>
        public static void FillPhase(Game game, IABVMessageManager mm)
        {
            game.CurrentRound++;
            game.GamePhase = GamePhase.WorkPhase;
            mm.DisplayFillPhase(game.CurrentRound + 1);
            foreach (var kv in Refills)
            {
                ActionField field;
                if (!game.ActionFields.TryGetValue(kv.Key, out field))
                {
                    continue;
                }
                var refill = kv.Value;
                foreach (var res in refill.GetNonZeroRessources())
                {
                    field.RessourcePool.Ressources[res.Key] = field.RessourcePool.Ressources[res.Key] + res.Value;
                    mm.DisplayActionFieldEarnRessource(res.Key, res.Value, kv.Key);
                }
                foreach (var animal in refill.GetNonZeroAnimals())
                {
                    field.RessourcePool.Animals[animal.Key] = field.RessourcePool.Animals[animal.Key] + animal.Value;
                    mm.DisplayActionFieldEarnAnimal(animal.Key, animal.Value, kv.Key);
                }
                if (refill.Borders > 0)
                {
                    field.RessourcePool.Borders += refill.Borders;
                    mm.DisplayActionFieldEarnBorder(refill.Borders, kv.Key);
                }
            }
            foreach (var player in game.Players.Values)
            {
                player.ActionsLeft = player.WorkerPerRound;
                game.PlayerRoundDescriptions[player.Id] = new PlayerRoundDescription();
            }
            game.CurrentPlayer = game.Players[game.StartPlayer].ActionsLeft > 0 ? game.StartPlayer : OtherPlayer(game, game.StartPlayer).Id;
            var step = game.TurnSteps[game.TurnSteps.Count - 1];
            if (step.Actions.Count == 0)
            {
                step.StartState = SaveState(game);
            }
            mm.DisplayWorkPhase(game.CurrentPlayer, true);
        }

        /// <summary>
        /// The current player puts a worker on a free village field: the field's pool goes to the
        /// player, then the field's action runs (its prompt may stay open). Refused when it is not
        /// the player's turn, the player has no worker left or placed one this turn, a prompt is
        /// open, or the field is taken (the second special-building slot opens once the first is
        /// taken).
        /// </summary>
        public static void PlaceWorker(Game game, ActionFieldType targetField, Guid playerId, IABVMessageManager mm)
        {
            if (!InWorkTurn(game, playerId))
            {
                return;
            }
            var player = game.Players[playerId];
            var description = game.PlayerRoundDescriptions[playerId];
            ActionField field;
            if (player.ActionsLeft <= 0 || description.WorkerPlaced || description.ActionToComplete != null
                || !game.ActionFields.TryGetValue(targetField, out field) || field.OccupiedBy != Guid.Empty
                || (targetField == ActionFieldType.SpecialBuilding && game.ActionFields[ActionFieldType.Fortress].OccupiedBy == Guid.Empty)
                || field.OnUseAction.Any(action => !ActionController.PreconditionsMet(action, game, player)))
            {
                return;
            }
            Record(game, new RequestPlaceWorkerMessage { GameId = game.Id, PlayerId = playerId, TargetField = targetField });

            field.OccupiedBy = playerId;
            player.ActionsLeft--;
            description.WorkerPlaced = true;
            game.LastWorkerPlacedPlayer = playerId;

            if (!field.RessourcePool.IsEmpty())
            {
                var pool = field.RessourcePool;
                field.RessourcePool = new RessourcePool();
                mm.DisplayTransferRessourcePool(pool, targetField, playerId);
                player.Farm.RessourcePool.Add(pool);
                player.Collected.Count(pool.Ressources, pool.Animals);
                var ressources = pool.GetNonZeroRessources();
                if (ressources.Count > 0)
                {
                    mm.DisplayPlayerEarnRessource(ressources, playerId);
                }
                var animals = pool.GetNonZeroAnimals();
                if (animals.Count > 0)
                {
                    mm.DisplayPlayerEarnAnimals(animals, playerId);
                }
            }

            description.PendingActions = new List<Model.Actions.IAction>(field.OnUseAction);
            FinishAction(game, player, mm);
        }

        /// <summary>
        /// Closes the player's open prompt (if any), then runs the worker's field actions still
        /// waiting; when none of them leaves a prompt open, reports that the worker action is
        /// done, so the player may place animals and end the action. Close calls it when a
        /// CompleteAction* answer finishes the open action.
        /// </summary>
        internal static void FinishAction(Game game, Player player, IABVMessageManager mm)
        {
            var description = game.PlayerRoundDescriptions[player.Id];
            description.ActionToComplete = null;
            description.ReplyType = ReplyType.None;
            while (description.PendingActions.Count > 0)
            {
                var action = description.PendingActions[0];
                description.PendingActions.RemoveAt(0);
                if (!ActionController.CheckAndExecuteAction(action, game, player, mm))
                {
                    return;
                }
            }
            mm.DisplayActionDone(player.Id);
        }

        /// <summary>
        /// The current player ends the turn's action once the worker is placed and no prompt is
        /// open. The other player goes next while they have workers, else the same player; when
        /// nobody has a worker left the round ends: the workers return, the worker on the Farm
        /// field takes the start player token, unplaced animals are lost and the animals breed.
        /// </summary>
        public static void EndAction(Game game, Guid playerId, IABVMessageManager mm)
        {
            if (!InWorkTurn(game, playerId))
            {
                return;
            }
            var description = game.PlayerRoundDescriptions[playerId];
            if (!description.WorkerPlaced || description.ActionToComplete != null)
            {
                return;
            }
            Record(game, new RequestEndActionMessage { GameId = game.Id, PlayerId = playerId });
            description.WorkerPlaced = false;
            game.LastWorkerPlacedPlayer = Guid.Empty;

            var other = OtherPlayer(game, playerId);
            if (other.ActionsLeft > 0)
            {
                game.CurrentPlayer = other.Id;
            }
            else if (game.Players[playerId].ActionsLeft > 0)
            {
                game.CurrentPlayer = playerId;
            }
            else
            {
                EndRound(game, mm);
                NewStep(game);
                return;
            }
            NewStep(game);
            mm.DisplayWorkPhase(game.CurrentPlayer, true);
        }

        private static void EndRound(Game game, IABVMessageManager mm)
        {
            mm.DisplayReturnPhase();
            var claimer = game.ActionFields.TryGetValue(ActionFieldType.Farm, out var farmField) ? farmField.OccupiedBy : Guid.Empty;
            if (claimer != Guid.Empty && claimer != game.StartPlayer)
            {
                game.StartPlayer = claimer;
                mm.DisplayGainStartPlayer(claimer);
            }
            foreach (var field in game.ActionFields.Values)
            {
                field.OccupiedBy = Guid.Empty;
            }
            LoseUnplacedAnimals(game, mm);

            game.GamePhase = GamePhase.BreedingPhase;
            game.CurrentPlayer = game.StartPlayer;
            foreach (var player in SeatOrder(game))
            {
                game.PlayerRoundDescriptions[player.Id].TurnEnded = false;
                var newAnimals = new Dictionary<AnimalType, int>();
                foreach (var kind in AnimalKinds)
                {
                    if (player.Farm.PlacedAnimals[kind] >= player.MinAnimalsToReproduce)
                    {
                        newAnimals[kind] = 1;
                        player.Farm.RessourcePool.Animals[kind] += 1;
                    }
                }
                player.Collected.Count(null, newAnimals);
                mm.DisplayBreeding(newAnimals, player.Id, true);
            }
        }

        private static void LoseUnplacedAnimals(Game game, IABVMessageManager mm)
        {
            foreach (var player in SeatOrder(game))
            {
                if (game.MetaGameInfos.GameType == GameType.TeachMeInTutorial)
                {
                    AutoPlaceAnimals(game, player, mm);
                }
                var lost = PlayerController.GetUnplacedAnimals(player);
                if (lost.Count == 0)
                {
                    continue;
                }
                foreach (var kv in lost)
                {
                    player.Farm.RessourcePool.Animals[kv.Key] -= kv.Value;
                }
                mm.DisplayLostAnimals(lost, player.Id);
            }
        }

        /// <summary>
        /// The tutorial does not let its player place animals before its last steps (the farm
        /// refuses the drops), so there the rules place the player's unplaced animals where there
        /// is room, field by field, before the rest are lost; each is reported as auto-placed.
        /// </summary>
        private static void AutoPlaceAnimals(Game game, Player player, IABVMessageManager mm)
        {
            var farm = player.Farm;
            foreach (var kv in PlayerController.GetUnplacedAnimals(player))
            {
                var left = kv.Value;
                foreach (var field in farm.FarmFields.Values)
                {
                    var amount = Math.Min(left, FarmController.FreeRoom(farm, field, kv.Key));
                    if (amount <= 0)
                    {
                        continue;
                    }
                    field.CurrentAnimalsPresent[kv.Key] = (field.CurrentAnimalsPresent.TryGetValue(kv.Key, out var present) ? present : 0) + amount;
                    farm.PlacedAnimals[kv.Key] += amount;
                    FarmController.RecalculateAnimalCapacity(farm, game, false);
                    mm.DisplayAnimalPlaced(player.Id, kv.Key, field.Id, amount, true);
                    left -= amount;
                }
            }
        }

        /// <summary>
        /// A player ends the breeding phase (after placing the young). When both have, the young
        /// still unplaced are lost and the next round begins, or after the last round the game
        /// ends.
        /// </summary>
        public static void EndTurn(Game game, Guid playerId, IABVMessageManager mm)
        {
            if (game.MetaGameInfos.GameEnded || game.GamePhase != GamePhase.BreedingPhase || !game.Players.ContainsKey(playerId))
            {
                return;
            }
            var description = game.PlayerRoundDescriptions[playerId];
            if (description.TurnEnded || description.ActionToComplete != null)
            {
                return;
            }
            Record(game, new RequestEndTurnMessage { GameId = game.Id, PlayerId = playerId });
            description.TurnEnded = true;
            mm.DisplayTurnEnded();
            if (game.PlayerRoundDescriptions.Values.Any(d => !d.TurnEnded))
            {
                NewStep(game);
                return;
            }
            LoseUnplacedAnimals(game, mm);
            NewStep(game);
            if (game.CurrentRound + 1 >= game.RoundAmount)
            {
                EndGame(game, mm, Guid.Empty);
            }
            else
            {
                FillPhase(game, mm);
            }
        }

        #endregion

        #region animals

        /// <summary>
        /// Puts amount unplaced animals of animalType onto a field of the player's farm, within
        /// the field's room (a field, and a pasture, keeps one kind). Allowed to the current player
        /// in the work phase and to a player who has not ended the breeding phase.
        /// </summary>
        public static void PlaceAnimal(Game game, Guid playerId, AnimalType animalType, int targetFarmField, int amount,
            IABVMessageManager mm, bool autoplaced = false)
        {
            if (!MayMoveAnimals(game, playerId) || animalType == AnimalType.Any || amount <= 0)
            {
                return;
            }
            var player = game.Players[playerId];
            var farm = player.Farm;
            FarmField field;
            int unplaced;
            if (!farm.FarmFields.TryGetValue(targetFarmField, out field)
                || !PlayerController.GetUnplacedAnimals(player).TryGetValue(animalType, out unplaced) || unplaced < amount
                || FarmController.FreeRoom(farm, field, animalType) < amount)
            {
                return;
            }
            Record(game, new RequestPlaceAnimalMessage { GameId = game.Id, PlayerId = playerId, AnimalType = animalType, TargetFarmField = targetFarmField, Amount = amount });
            field.CurrentAnimalsPresent[animalType] = (field.CurrentAnimalsPresent.TryGetValue(animalType, out var present) ? present : 0) + amount;
            farm.PlacedAnimals[animalType] += amount;
            FarmController.RecalculateAnimalCapacity(farm, game, false);
            mm.DisplayAnimalPlaced(playerId, animalType, targetFarmField, amount, autoplaced);
        }

        /// <summary>
        /// Takes amount animals of animalType off a field of the player's farm; they stay the
        /// player's, unplaced. Allowed when PlaceAnimal is.
        /// </summary>
        public static void RemoveAnimal(Game game, Guid playerId, AnimalType animalType, int targetFarmField, int amount, IABVMessageManager mm)
        {
            if (!MayMoveAnimals(game, playerId) || amount <= 0)
            {
                return;
            }
            var farm = game.Players[playerId].Farm;
            FarmField field;
            int present;
            if (!farm.FarmFields.TryGetValue(targetFarmField, out field)
                || !field.CurrentAnimalsPresent.TryGetValue(animalType, out present) || present < amount)
            {
                return;
            }
            Record(game, new RequestRemoveAnimalMessage { GameId = game.Id, PlayerId = playerId, AnimalType = animalType, TargetFarmField = targetFarmField, Amount = amount });
            if (present == amount)
            {
                field.CurrentAnimalsPresent.Remove(animalType);
            }
            else
            {
                field.CurrentAnimalsPresent[animalType] = present - amount;
            }
            farm.PlacedAnimals[animalType] -= amount;
            FarmController.RecalculateAnimalCapacity(farm, game, false);
            mm.DisplayAnimalRemoved(playerId, animalType, targetFarmField, amount);
        }

        private static bool MayMoveAnimals(Game game, Guid playerId)
        {
            if (game.MetaGameInfos.GameEnded || !game.Players.ContainsKey(playerId))
            {
                return false;
            }
            if (game.GamePhase == GamePhase.BreedingPhase)
            {
                return !game.PlayerRoundDescriptions[playerId].TurnEnded;
            }
            return game.CurrentPlayer == playerId && game.CurrentRound >= 0;
        }

        #endregion

        #region answers and optional actions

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

        #endregion

        #region score and end

        /// <summary>
        /// Works out the player's Score and ABVScoreDetail: the buildings' points (with what
        /// building effects gave), FilledExpansionScore per expansion column whose three fields
        /// are all used (built on, with a trough, fenced in or holding animals), one point per
        /// animal, and per kind a bonus when held in great number or a malus when nearly absent.
        /// </summary>
        public static void CalculatePlayerScore(Game game, IABVMessageManager mm, KeyValuePair<Guid, Player> playerEntry)
        {
            var player = playerEntry.Value;
            var farm = player.Farm;
            var detail = new ABVScoreDetail();

            float buildingScore = player.EffectScore;
            foreach (var kv in farm.Buildings)
            {
                Building building;
                if (game.AllBuildings.TryGetValue(kv.Key, out building))
                {
                    buildingScore += building.Points * Math.Max(1, kv.Value.Count);
                }
            }
            CalculateBuildingEffectScore(game, player, ref buildingScore);
            detail.BuildingScore = buildingScore;

            var startFields = game.Players.Count * StartColumns * 3;
            foreach (var bottom in farm.FarmFields.Values.Where(f => f.Id >= startFields && f.RowType == 0))
            {
                var middle = bottom.Neighbour(farm, BorderDirection.Top);
                var top = middle.Neighbour(farm, BorderDirection.Top);
                if (IsUsed(bottom) && IsUsed(middle) && IsUsed(top))
                {
                    detail.FarmFieldsFullScore += FilledExpansionScore;
                }
            }

            foreach (var kind in AnimalKinds)
            {
                var count = farm.RessourcePool.Animals[kind];
                detail.AnimalCountScores[kind] = count;
                detail.AnimalBonusScores[kind] = count >= AnimalBonusThresholds[kind] ? AnimalBonus
                    : count < AnimalMalusBelow ? AnimalMalus : 0f;
            }

            player.ABVScoreDetail = detail;
            player.Score = detail.BuildingScore + detail.FarmFieldsFullScore + detail.AnimalCountScores.Values.Sum()
                           + detail.AnimalBonusScores.Values.Sum();
        }

        private static bool IsUsed(FarmField field)
        {
            return field.Building != BuildingType.EmptyFarm || field.FutterTrog || field.PastureId != -1 || field.AnimalCount() > 0;
        }

        /// <summary>
        /// Adds to buildingScore what the player's building effects give at scoring (points per
        /// resource held, per full set of animals).
        /// </summary>
        private static void CalculateBuildingEffectScore(Game game, Player player, ref float buildingScore)
        {
            buildingScore += BuildingController.EffectScoreAtScoring(game, player);
        }

        /// <summary>
        /// The player gives up: the game ends with the other player winning.
        /// </summary>
        public static void Surrender(Game game, Guid surrenderId, IABVMessageManager mm)
        {
            if (game.MetaGameInfos.GameEnded || !game.Players.ContainsKey(surrenderId))
            {
                return;
            }
            EndGame(game, mm, surrenderId);
        }

        private static void EndGame(Game game, IABVMessageManager mm, Guid surrendered)
        {
            foreach (var kv in game.Players)
            {
                CalculatePlayerScore(game, mm, kv);
            }
            var one = game.Players[game.PlayerOneID];
            var two = game.Players[game.PlayerTwoID];
            Guid winner;
            if (surrendered != Guid.Empty)
            {
                winner = OtherPlayer(game, surrendered).Id;
            }
            else if (one.Score != two.Score)
            {
                winner = one.Score > two.Score ? one.Id : two.Id;
            }
            else
            {
                // Tie-break on equal scores: the player who does not hold the start player token
                // at the end wins.
                winner = OtherPlayer(game, game.StartPlayer).Id;
            }
            game.MetaGameInfos.GameEnded = true;
            game.MetaGameInfos.WinnerId = winner;
            ReportAchievements(game, mm);
            mm.DisplayEndGame(one.ABVScoreDetail, two.ABVScoreDetail, one.Score, two.Score, winner,
                true, surrendered != Guid.Empty);
        }

        #endregion

        #region achievements

        private const float PeasantScore = 20f;
        private const float FarmerScore = 30f;
        private const float LandOwnerScore = 40f;
        private const float TopScore = 50f;
        private const int WoodCutterWood = 25;
        private const int MasonStone = 15;
        private const int ReedWeaverReed = 6;
        private const int BuilderSpecialBuildings = 3;

        private static readonly ConditionalWeakTable<IABVMessageManager, IABVAchievementsManager> Achievements =
            new ConditionalWeakTable<IABVMessageManager, IABVAchievementsManager>();

        /// <summary>
        /// The achievements of the games whose callbacks go to mm are reported to achievements
        /// (the client registers its own; a message manager without one reports none).
        /// </summary>
        public static void RegisterAchievements(IABVMessageManager mm, IABVAchievementsManager achievements)
        {
            Achievements.AddOrUpdate(mm, achievements);
        }

        /// <summary>
        /// Reports to achievements what each player of the ended game reached in it. Ranked are
        /// the games against a random opponent (GameType.RANDOM).
        /// </summary>
        public static void ReportAchievements(Game game, IABVAchievementsManager achievements)
        {
            if (!game.MetaGameInfos.GameEnded)
            {
                return;
            }
            foreach (var player in game.Players.Values)
            {
                var id = player.Id;
                achievements.UnlockNoob(id);
                if (game.MetaGameInfos.GameType == GameType.RANDOM && game.MetaGameInfos.WinnerId == id)
                {
                    achievements.UnlockELOquent(id);
                }
                if (player.Score >= PeasantScore) achievements.UnlockPeasant(id);
                if (player.Score >= FarmerScore) achievements.UnlockFarmer(id);
                if (player.Score >= LandOwnerScore) achievements.UnlockLandOwner(id);
                if (player.Score >= TopScore) achievements.UnlockAgricola(id);

                var animals = player.Farm.RessourcePool.Animals;
                if (animals[AnimalType.Pig] >= AnimalBonusThresholds[AnimalType.Pig]) achievements.UnlockTruffleFarmer(id);
                if (animals[AnimalType.Horse] >= AnimalBonusThresholds[AnimalType.Horse]) achievements.UnlockHorseTrader(id);
                if (animals[AnimalType.Cow] >= AnimalBonusThresholds[AnimalType.Cow]) achievements.UnlockDairyFarmer(id);
                if (animals[AnimalType.Sheep] >= AnimalBonusThresholds[AnimalType.Sheep]) achievements.UnlockSheepherder(id);

                var collected = player.Collected.RessourceCollected;
                if (collected[RessourceType.Wood] >= WoodCutterWood) achievements.UnlockWoodCutter(id);
                if (collected[RessourceType.Stone] >= MasonStone) achievements.UnlockMason(id);
                if (collected[RessourceType.Reed] >= ReedWeaverReed) achievements.UnlockReedWeaver(id);

                var special = player.Farm.Buildings
                    .Where(kv => kv.Key != BuildingType.EmptyFarm && kv.Key != BuildingType.Wohnhuette
                                 && kv.Key != BuildingType.Stall && kv.Key != BuildingType.Stallung)
                    .Sum(kv => kv.Value.Count);
                if (special >= BuilderSpecialBuildings) achievements.UnlockBuilder(id);
            }
        }

        /// <summary>The game has ended: its achievements go to mm's achievements manager, if any.</summary>
        private static void ReportAchievements(Game game, IABVMessageManager mm)
        {
            IABVAchievementsManager achievements;
            if (mm != null && Achievements.TryGetValue(mm, out achievements))
            {
                ReportAchievements(game, achievements);
            }
        }

        #endregion

        #region record

        /// <summary>
        /// Sets the game back to where its last step with moves began and keeps that step, so its
        /// moves can be replayed (they are not recorded a second time). The steps after it, which
        /// hold no moves, are dropped. Returns false (and changes nothing) when there is no such
        /// step or the game has ended (a surrender is no recorded move).
        /// </summary>
        public static bool SetGameToPreviousState(Game game)
        {
            var index = game.TurnSteps.FindLastIndex(s => s.Actions.Count > 0);
            if (game.MetaGameInfos.GameEnded || index < 0 || game.TurnSteps[index].StartState == null)
            {
                return false;
            }
            var steps = game.TurnSteps;
            var step = steps[index];
            JsonConvert.PopulateObject(step.StartState, game, StateSettings);
            steps.RemoveRange(index + 1, steps.Count - index - 1);
            game.TurnSteps = steps;
            game.ReplayMovesPending = step.Actions.Count(a => !(a is AnimalSnapshotMessage));
            return true;
        }

        /// <summary>
        /// Adds an allowed move to the current step, unless it is the replay of a move the step
        /// already holds.
        /// </summary>
        internal static void Record(Game game, ddNetMessageBase move)
        {
            if (game.ReplayMovesPending > 0)
            {
                game.ReplayMovesPending--;
                return;
            }
            game.TurnSteps[game.TurnSteps.Count - 1].Actions.Add(move);
        }

        private static void NewStep(Game game)
        {
            if (game.ReplayMovesPending > 0)
            {
                return;
            }
            var last = game.TurnSteps[game.TurnSteps.Count - 1];
            if (last.Actions.Count == 0)
            {
                last.StartState = SaveState(game);
                return;
            }
            for (var i = 0; i < game.TurnSteps.Count - 1; i++)
            {
                game.TurnSteps[i].StartState = null;
            }
            game.TurnSteps.Add(new TurnStep { StartState = SaveState(game) });
        }

        private static string SaveState(Game game)
        {
            var steps = game.TurnSteps;
            game.TurnSteps = null;
            try
            {
                return JsonConvert.SerializeObject(game, Formatting.None, StateSettings);
            }
            finally
            {
                game.TurnSteps = steps;
            }
        }

        #endregion

        private static bool InWorkTurn(Game game, Guid playerId)
        {
            return !game.MetaGameInfos.GameEnded && game.GamePhase == GamePhase.WorkPhase && game.CurrentRound >= 0
                   && game.CurrentPlayer == playerId && game.Players.ContainsKey(playerId);
        }

        private static Player OtherPlayer(Game game, Guid playerId)
        {
            return game.Players.Values.First(p => p.Id != playerId);
        }

        private static IEnumerable<Player> SeatOrder(Game game)
        {
            return new[] { game.Players[game.PlayerOneID], game.Players[game.PlayerTwoID] };
        }
    }
}
