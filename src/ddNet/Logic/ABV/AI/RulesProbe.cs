using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;
using Newtonsoft.Json;

namespace ddNet.Logic.ABV.AI
{
    /// <summary>
    /// Asks the rules themselves whether a move is allowed: the move is made on a copy of the game
    /// and counts as allowed when the rules recorded it (a refused move changes nothing and is not
    /// recorded, so one copy serves for trying moves until one is allowed).
    /// </summary>
    internal static class RulesProbe
    {
        private static readonly JsonSerializerSettings CopySettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        /// <summary>
        /// A copy of game without its recorded moves.
        /// </summary>
        internal static Game Copy(Game game)
        {
            var steps = game.TurnSteps;
            string json;
            game.TurnSteps = null;
            try
            {
                json = JsonConvert.SerializeObject(game, Formatting.None, CopySettings);
            }
            finally
            {
                game.TurnSteps = steps;
            }
            var copy = JsonConvert.DeserializeObject<Game>(json, CopySettings);
            copy.TurnSteps = new List<TurnStep> { new TurnStep() };
            copy.ReplayMovesPending = 0;
            return copy;
        }

        /// <summary>
        /// What trying a move on a copy gave.
        /// </summary>
        internal enum Result
        {
            /// <summary>The rules refused it; the copy is unchanged.</summary>
            Refused,
            /// <summary>The rules allowed it; the copy shows the game after it.</summary>
            Allowed,
            /// <summary>Allowed, but it opened a prompt the client never hands to an AI.</summary>
            DeadEnd
        }

        /// <summary>
        /// Makes move on the copy (a fresh copy or one on which only refused moves were tried).
        /// </summary>
        internal static Result Try(Game copy, Guid playerId, AIMove move)
        {
            var probe = new ProbeMessageManager();
            move.Apply(copy, playerId, probe);
            if (!copy.TurnSteps.Any(s => s.Actions.Count > 0))
            {
                return Result.Refused;
            }
            return probe.Unanswerable ? Result.DeadEnd : Result.Allowed;
        }

        /// <summary>
        /// The player's open prompt, null when none is open.
        /// </summary>
        internal static IAction OpenPrompt(Game game, Guid playerId)
        {
            PlayerRoundDescription description;
            return game.PlayerRoundDescriptions.TryGetValue(playerId, out description) ? description.ActionToComplete : null;
        }

        /// <summary>
        /// The action of the open prompt that waits for the answer (the innermost running part).
        /// </summary>
        internal static IAction Asking(Game game, Guid playerId)
        {
            var action = OpenPrompt(game, playerId);
            var running = action as ActionBase;
            while (running != null && running.Child != null)
            {
                running = running.Child;
                action = running;
            }
            return action;
        }

        /// <summary>
        /// Shows nothing; notes the prompts the client does not hand to an AI (it shows them to a
        /// person only), which would leave an AI's game waiting.
        /// </summary>
        private class ProbeMessageManager : ABVDummyMessageManager, IABVMessageManager
        {
            internal bool Unanswerable;

            void IABVMessageManager.InteractionPlayerEarnChosenRessource(Guid playerId)
            {
                Unanswerable = true;
            }

            void IABVMessageManager.InteractionMoveStallOrThrough(Guid playerId)
            {
                Unanswerable = true;
            }
        }
    }
}
