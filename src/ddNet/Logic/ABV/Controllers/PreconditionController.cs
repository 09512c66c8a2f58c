using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;
using ddNet.Logic.ABV.Model.Preconditions;

namespace ddNet.Logic.ABV.Controllers
{
    /// <summary>
    /// Evaluates preconditions. The placement ones (RowEmptySpaceForBuilding,
    /// PlaceBuildingConstraint, NearToBuilding, PlaceFutterTopTrough) speak of the field a building
    /// goes onto; the others of the player and the game.
    /// </summary>
    public class PreconditionController
    {
        /// <summary>
        /// Whether precondition holds for player. With anyField, a placement precondition holds
        /// when some free field of the player's farm meets it; without, placement preconditions
        /// count as met (they are checked per field when the building is placed).
        /// </summary>
        public static bool EvaluatePrecondition(IPrecondition precondition, Game game, Player player, bool anyField)
        {
            if (precondition == null)
            {
                return true;
            }
            if (IsPlacement(precondition))
            {
                return !anyField || player.Farm.FarmFields.Values.Any(f => FieldAllowed(precondition, game, player, f));
            }
            switch (precondition.PreconditionType)
            {
                case PreconditionType.CanPay:
                    return Payment.CanPay(player, ((CanPayPrecondition)precondition).Cost);
                case PreconditionType.SupplyLeft:
                    return SupplyLeft(game, ((SupplyLeftPrecondition)precondition).Supply) > 0;
                case PreconditionType.HasBuilding:
                    var type = ((HasBuildingPrecondition)precondition).BuildingType;
                    return player.Farm.FarmFields.Values.Any(f => f.Building == type);
                case PreconditionType.OncePerRound:
                    return ((OncePerRoundPrecondition)precondition).UsedInRound != game.CurrentRound;
                case PreconditionType.BuildingAvailable:
                    return BuildableBuildings(game, player).Count > 0;
            }
            return true;
        }

        /// <summary>
        /// Whether every blocking precondition of the list holds (placement ones: on one and the same
        /// free field).
        /// </summary>
        internal static bool AllMet(List<IPrecondition> preconditions, Game game, Player player)
        {
            if (preconditions == null)
            {
                return true;
            }
            foreach (var precondition in preconditions)
            {
                if (precondition.Blocking && !EvaluatePrecondition(precondition, game, player, true))
                {
                    return false;
                }
            }
            var placements = preconditions.Where(IsPlacement).ToList();
            return placements.Count == 0 || player.Farm.FarmFields.Values.Any(f => placements.All(p => FieldAllowed(p, game, player, f)));
        }

        /// <summary>
        /// Whether a building may go onto field under the placement preconditions of the list (the
        /// others are not looked at). The field must be free (no building on it).
        /// </summary>
        internal static bool FieldAllowedByAll(List<IPrecondition> preconditions, Game game, Player player, FarmField field)
        {
            if (field.Building != BuildingType.EmptyFarm)
            {
                return false;
            }
            return preconditions == null || preconditions.Where(IsPlacement).All(p => FieldAllowed(p, game, player, field));
        }

        /// <summary>
        /// The special buildings still to be had whose build action the player could start now.
        /// </summary>
        internal static List<BuildingType> BuildableBuildings(Game game, Player player)
        {
            var result = new List<BuildingType>();
            foreach (var type in game.AvailableBuildings)
            {
                Building building;
                if (game.AllBuildings.TryGetValue(type, out building) && building.BuildAction != null
                    && AllMet(building.BuildAction.Preconditions, game, player))
                {
                    result.Add(type);
                }
            }
            return result;
        }

        /// <summary>
        /// The pieces left in the game's supply of a village field.
        /// </summary>
        internal static int SupplyLeft(Game game, ActionFieldType supply)
        {
            switch (supply)
            {
                case ActionFieldType.FutterTrog:
                    return game.FutterTrogLeft;
                case ActionFieldType.Stallstallung:
                    return game.StallStallungLeft;
                case ActionFieldType.EarnFarmFields:
                    return game.EarnFarmFieldsLeft;
            }
            return 0;
        }

        private static bool IsPlacement(IPrecondition precondition)
        {
            switch (precondition.PreconditionType)
            {
                case PreconditionType.RowEmptySpaceForBuilding:
                case PreconditionType.PlaceBuildingConstraint:
                case PreconditionType.NearToBuilding:
                case PreconditionType.PlaceFutterTopTrough:
                    return true;
            }
            return false;
        }

        private static bool FieldAllowed(IPrecondition precondition, Game game, Player player, FarmField field)
        {
            if (field.Building != BuildingType.EmptyFarm)
            {
                return false;
            }
            switch (precondition.PreconditionType)
            {
                case PreconditionType.RowEmptySpaceForBuilding:
                case PreconditionType.PlaceBuildingConstraint:
                    return ((RowEmptySpacePrecondition)precondition).RowTypes.Contains(field.RowType);
                case PreconditionType.NearToBuilding:
                    var type = ((NextToBuildingPrecondition)precondition).BuildingType;
                    var farm = player.Farm;
                    return new[] { field.TopNeighbour(farm), field.BottomNeighbour(farm), field.LeftNeighbour(farm), field.RightNeighbour(farm) }
                        .Any(n => n != null && n.Building == type);
                case PreconditionType.PlaceFutterTopTrough:
                    return field.FutterTrog;
            }
            return true;
        }
    }
}
