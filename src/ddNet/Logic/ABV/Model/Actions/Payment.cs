using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.ABV.Controllers;

namespace ddNet.Logic.ABV.Model.Actions
{
    /// <summary>
    /// Costs: what a player can pay, and paying it. A cost in WoodStone is paid in wood or in stone
    /// (the player chooses when both would do).
    /// </summary>
    internal static class Payment
    {
        /// <summary>
        /// cost taken count times.
        /// </summary>
        internal static Dictionary<RessourceType, int> Times(Dictionary<RessourceType, int> cost, int count)
        {
            return cost.ToDictionary(kv => kv.Key, kv => kv.Value * count);
        }

        /// <summary>
        /// cost less the player's discounts, never below zero (a discount is no refund).
        /// </summary>
        internal static Dictionary<RessourceType, int> Discounted(Dictionary<RessourceType, int> cost, Player player)
        {
            var result = new Dictionary<RessourceType, int>();
            foreach (var kv in cost)
            {
                int discount;
                player.Discounts.TryGetValue(kv.Key, out discount);
                result[kv.Key] = System.Math.Max(0, kv.Value - discount);
            }
            return result;
        }

        /// <summary>
        /// Whether the player can pay cost, its WoodStone part in wood or in stone.
        /// </summary>
        internal static bool CanPay(Player player, Dictionary<RessourceType, int> cost)
        {
            return PayableWith(player, cost, RessourceType.Wood) || PayableWith(player, cost, RessourceType.Stone);
        }

        /// <summary>
        /// Whether the player can pay cost with its WoodStone part paid in woodOrStone.
        /// </summary>
        internal static bool PayableWith(Player player, Dictionary<RessourceType, int> cost, RessourceType woodOrStone)
        {
            var resolved = Resolve(cost, woodOrStone);
            return resolved.All(kv => Held(player, kv.Key) >= kv.Value);
        }

        /// <summary>
        /// The WoodStone part of cost (0 when there is none).
        /// </summary>
        internal static int WoodStone(Dictionary<RessourceType, int> cost)
        {
            int amount;
            cost.TryGetValue(RessourceType.WoodStone, out amount);
            return amount;
        }

        /// <summary>
        /// cost with its WoodStone part added to woodOrStone.
        /// </summary>
        internal static Dictionary<RessourceType, int> Resolve(Dictionary<RessourceType, int> cost, RessourceType woodOrStone)
        {
            var result = new Dictionary<RessourceType, int>();
            foreach (var kv in cost)
            {
                var key = kv.Key == RessourceType.WoodStone ? woodOrStone : kv.Key;
                int already;
                result.TryGetValue(key, out already);
                result[key] = already + kv.Value;
            }
            return result;
        }

        /// <summary>
        /// Takes the resolved cost (no WoodStone) from the player and reports it
        /// (DisplayPayRessource, only the non-zero parts; nothing is reported for a free cost).
        /// </summary>
        internal static void Pay(Player player, Dictionary<RessourceType, int> cost, ActionFieldType toField, IABVMessageManager mm)
        {
            var paid = cost.Where(kv => kv.Value > 0).ToDictionary(kv => kv.Key, kv => kv.Value);
            if (paid.Count == 0)
            {
                return;
            }
            foreach (var kv in paid)
            {
                player.Farm.RessourcePool.Ressources[kv.Key] = Held(player, kv.Key) - kv.Value;
            }
            mm.DisplayPayRessource(paid, player.Id, toField);
        }

        private static int Held(Player player, RessourceType ressource)
        {
            int held;
            player.Farm.RessourcePool.Ressources.TryGetValue(ressource, out held);
            return held;
        }
    }
}
