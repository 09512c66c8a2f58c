using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;

namespace ddNet.Logic.ABV.AI
{
    /// <summary>
    /// The playing AI. It takes the village field worth most to it: animals it has room for (above
    /// all kinds it holds fewer than three of), then wood and stone, fences, and the fields whose
    /// action it can carry out (troughs, stalls, expansion, special buildings), these the more the
    /// more kinds of animal its farm has no room for. It fences in the largest pasture its fences
    /// reach (rather than expanding while it has open land), puts troughs into pastures, upgrades
    /// its stalls, chooses the special building worth most to it (points, room, a further worker)
    /// and places its animals with their own kind first. Every move is one the rules allow (see
    /// ABVTestAI); where it has no preference it answers as the test AI does.
    /// </summary>
    public class ABVHannoAI : ABVTestAI
    {
        private const double WoodValue = 1.0;
        private const double StoneValue = 0.9;
        private const double ReedValue = 0.5;
        private const double FenceValue = 0.8;
        private const double HousedAnimalValue = 2.2;
        private const double MissingKindValue = 1.5;
        private const double UnhousedAnimalValue = 0.1;
        private const double StartPlayerValue = 0.5;
        private const double RoomlessKindValue = 0.75;
        private const double RoomValue = 0.5;
        private const double WorkerValue = 3.0;

        /// <summary>
        /// What a field's action is worth to the AI when the rules let it start (a prompt opens).
        /// </summary>
        private static readonly Dictionary<ActionFieldType, double> ActionValues = new Dictionary<ActionFieldType, double>
        {
            { ActionFieldType.FutterTrog, 2.0 },
            { ActionFieldType.Stallstallung, 2.5 },
            { ActionFieldType.EarnFarmFields, 1.5 },
            { ActionFieldType.Fortress, 3.5 },
            { ActionFieldType.SpecialBuilding, 3.5 }
        };

        private protected override List<AIMove> WorkerMoves(Game game, Player player)
        {
            var valued = new List<KeyValuePair<double, ActionFieldType>>();
            var roomless = GameLogicController.AnimalKinds.Count(k => Room(player, k) == 0);
            foreach (var field in FreeFields(game))
            {
                var copy = RulesProbe.Copy(game);
                if (RulesProbe.Try(copy, player.Id, AIMove.Worker(field)) != RulesProbe.Result.Allowed)
                {
                    continue;
                }
                var value = PoolValue(game, player, game.ActionFields[field].RessourcePool);
                double actionValue;
                if (RulesProbe.OpenPrompt(copy, player.Id) != null && ActionValues.TryGetValue(field, out actionValue))
                {
                    value += actionValue + roomless * RoomlessKindValue;
                }
                if (field == ActionFieldType.Farm && game.StartPlayer != player.Id)
                {
                    value += StartPlayerValue;
                }
                valued.Add(new KeyValuePair<double, ActionFieldType>(value, field));
            }
            return valued.OrderByDescending(kv => kv.Key).Select(kv => AIMove.Worker(kv.Value))
                .Concat(base.WorkerMoves(game, player)).ToList();
        }

        /// <summary>
        /// What a village field's pool is worth to the player: animals by the room it has for
        /// them, resources and fences by fixed values.
        /// </summary>
        private static double PoolValue(Game game, Player player, RessourcePool pool)
        {
            var value = pool.Ressources[RessourceType.Wood] * WoodValue + pool.Ressources[RessourceType.Stone] * StoneValue
                        + pool.Ressources[RessourceType.Reed] * ReedValue + pool.Borders * FenceValue;
            var unplaced = PlayerController.GetUnplacedAnimals(player);
            foreach (var kind in GameLogicController.AnimalKinds)
            {
                var amount = pool.Animals[kind];
                if (amount == 0)
                {
                    continue;
                }
                int waiting;
                unplaced.TryGetValue(kind, out waiting);
                var housed = Math.Max(0, Math.Min(amount, Room(player, kind) - waiting));
                var missing = Math.Max(0, Math.Min(housed, 3 - player.Farm.RessourcePool.Animals[kind]));
                value += housed * HousedAnimalValue + missing * MissingKindValue + (amount - housed) * UnhousedAnimalValue;
            }
            return value;
        }

        /// <summary>
        /// The room the farm has for animals of kind (on fields holding that kind or none).
        /// </summary>
        private static int Room(Player player, AnimalType kind)
        {
            return player.Farm.FarmFields.Values.Sum(f => FarmController.FreeRoom(player.Farm, f, kind));
        }

        private protected override List<AIMove> PromptMoves(Game game, Player player)
        {
            var asking = RulesProbe.Asking(game, player.Id);
            var moves = new List<AIMove>();
            switch (game.PlayerRoundDescriptions[player.Id].ReplyType)
            {
                case ReplyType.PlaceObject:
                    if (asking is PlaceBorderAction)
                    {
                        moves.AddRange(FenceMoves(player, (PlaceBorderAction)asking));
                        moves.Add(AIMove.CompleteDone());
                    }
                    else if (asking is PlaceFutterTrogAction)
                    {
                        moves.AddRange(TroughMoves(player, (PlaceFutterTrogAction)asking));
                    }
                    else if (asking is UpgradeStallAction)
                    {
                        var stalls = player.Farm.FarmFields.Values.Where(f => f.Building == BuildingType.Stall).Select(f => f.Id).ToList();
                        moves.Add(AIMove.Objects(stalls.Take(((UpgradeStallAction)asking).BuildingAmount).ToList()));
                    }
                    else
                    {
                        // A building goes onto an empty field outside the pastures first.
                        moves.AddRange(player.Farm.FarmFields.Values
                            .OrderBy(f => (f.Building != BuildingType.EmptyFarm ? 4 : 0) + (f.PastureId != -1 ? 2 : 0) + (f.FutterTrog ? 1 : 0))
                            .ThenBy(f => f.Id)
                            .Select(f => AIMove.Objects(new List<int> { f.Id })));
                    }
                    break;
                case ReplyType.Ressource:
                    var held = player.Farm.RessourcePool.Ressources;
                    moves.Add(AIMove.ChooseRessource(held[RessourceType.Stone] > held[RessourceType.Wood] ? RessourceType.Stone : RessourceType.Wood));
                    break;
                case ReplyType.Animal:
                    // Earning: the kind with the most room, fewest held first; paying: the kind held most.
                    var owned = player.Farm.RessourcePool.Animals;
                    var kinds = asking is PayChosenAnimalAction
                        ? GameLogicController.AnimalKinds.OrderByDescending(k => owned[k])
                        : GameLogicController.AnimalKinds.OrderByDescending(k => Math.Min(Room(player, k), 1)).ThenBy(k => owned[k]);
                    moves.AddRange(kinds.Select(AIMove.ChooseAnimal));
                    break;
                case ReplyType.Building:
                    moves.AddRange(game.AvailableBuildings.OrderByDescending(b => BuildingValue(game, player, b)).Select(AIMove.ChooseBuilding));
                    break;
                case ReplyType.Direction:
                    moves.Add(AIMove.Side(BorderDirection.Right));
                    break;
                case ReplyType.Optional:
                    // Fences rather than more fields while there is open land to fence in.
                    var choice = asking as ChoiceAction;
                    if (choice != null && choice.No is PlaceBorderAction)
                    {
                        moves.Add(AIMove.Optional(player.Farm.FarmFields.Values.Count(f => f.PastureId == -1 && f.Building == BuildingType.EmptyFarm) < 3));
                    }
                    break;
            }
            moves.AddRange(base.PromptMoves(game, player));
            return moves;
        }

        /// <summary>
        /// What a building is worth to the player: its points, the room it gives (more for kinds
        /// the farm has no room for yet), and a worker more each round.
        /// </summary>
        private static double BuildingValue(Game game, Player player, BuildingType type)
        {
            Building building;
            if (!game.AllBuildings.TryGetValue(type, out building))
            {
                return 0;
            }
            var value = (double)building.Points;
            foreach (var room in building.AnimalCapacity ?? new Dictionary<AnimalType, int>())
            {
                var roomless = room.Key == AnimalType.Any ? GameLogicController.AnimalKinds.Any(k => Room(player, k) == 0) : Room(player, room.Key) == 0;
                value += room.Value * RoomValue + (roomless ? RoomlessKindValue * 2 : 0);
            }
            if (building.Effect == BuildingEffect.AddActionTime)
            {
                value += WorkerValue;
            }
            return value;
        }

        /// <summary>
        /// Fences that close a pasture, the pasture with the most fields for the fewest fences
        /// first (fences beyond the player's own are bought).
        /// </summary>
        private static IEnumerable<AIMove> FenceMoves(Player player, PlaceBorderAction action)
        {
            var farm = player.Farm;
            var fields = farm.FarmFields.Values.Where(f => f.PastureId == -1).ToList();
            var groups = new List<List<FarmField>>();
            foreach (var field in fields)
            {
                groups.Add(new List<FarmField> { field });
                var top = field.TopNeighbour(farm);
                var right = field.RightNeighbour(farm);
                if (top != null && top.PastureId == -1)
                {
                    groups.Add(new List<FarmField> { field, top });
                    var topTop = top.TopNeighbour(farm);
                    if (topTop != null && topTop.PastureId == -1)
                    {
                        groups.Add(new List<FarmField> { field, top, topTop });
                    }
                }
                if (right != null && right.PastureId == -1)
                {
                    groups.Add(new List<FarmField> { field, right });
                }
            }
            var options = new List<KeyValuePair<double, List<int>>>();
            foreach (var group in groups)
            {
                var ids = new HashSet<int>(group.Select(f => f.Id));
                var needed = new List<int>();
                foreach (var field in group)
                {
                    foreach (var borderId in field.FarmFieldBorders.Values)
                    {
                        var border = farm.FarmFieldBorders[borderId];
                        var other = border.GetOtherFarmField(field, farm.FarmFields);
                        if (!border.Occupied && (other == null || !ids.Contains(other.Id)) && !needed.Contains(borderId))
                        {
                            needed.Add(borderId);
                        }
                    }
                }
                if (needed.Count == 0 || needed.Count > action.BordersToPlace)
                {
                    continue;
                }
                var bought = Math.Max(0, needed.Count - action.FreeBorders);
                var built = group.Count(f => f.Building != BuildingType.EmptyFarm);
                options.Add(new KeyValuePair<double, List<int>>(group.Count * 2.0 - needed.Count * 0.5 - bought * 0.5 - built, needed));
            }
            return options.OrderByDescending(o => o.Key).Select(o => AIMove.Objects(o.Value));
        }

        /// <summary>
        /// Troughs into pastures first (they double its room), then onto empty fields; as many as
        /// are free, one more when wood is plentiful.
        /// </summary>
        private static IEnumerable<AIMove> TroughMoves(Player player, PlaceFutterTrogAction action)
        {
            var targets = player.Farm.FarmFields.Values.Where(f => !f.FutterTrog)
                .OrderBy(f => f.PastureId != -1 ? 0 : f.Building == BuildingType.EmptyFarm ? 1 : 2).ThenBy(f => f.Id)
                .Select(f => f.Id).ToList();
            var spare = player.Farm.RessourcePool.Ressources[RessourceType.Wood] >= 4 ? 1 : 0;
            var count = Math.Min(action.TrogsToPlace, Math.Max(1, action.FreeAmount + spare));
            for (var n = count; n >= 1; n--)
            {
                yield return AIMove.Objects(targets.Take(n).ToList());
            }
        }

        /// <summary>
        /// Animals go to fields that hold their kind first, then to the smallest room that takes
        /// them all (leaving the larger ones for other kinds), else to the largest.
        /// </summary>
        private protected override AIMove AnimalMove(Game game, Player player)
        {
            var farm = player.Farm;
            var unplaced = PlayerController.GetUnplacedAnimals(player);
            foreach (var kind in GameLogicController.AnimalKinds.Where(k => unplaced.ContainsKey(k) && unplaced[k] > 0).OrderByDescending(k => unplaced[k]))
            {
                var best = farm.FarmFields.Values
                    .Select(f => new { Field = f, Room = FarmController.FreeRoom(farm, f, kind) })
                    .Where(x => x.Room > 0)
                    .OrderByDescending(x => x.Field.CurrentAnimalsPresent.ContainsKey(kind) ? 1 : 0)
                    .ThenByDescending(x => x.Room >= unplaced[kind] ? 1 : 0)
                    .ThenBy(x => x.Room >= unplaced[kind] ? x.Room : -x.Room)
                    .ThenBy(x => x.Field.Id)
                    .FirstOrDefault();
                if (best != null)
                {
                    return AIMove.PlaceAnimal(kind, Math.Min(best.Room, unplaced[kind]), best.Field.Id);
                }
            }
            return null;
        }
    }
}
