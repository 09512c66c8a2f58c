using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.ABV.Controllers;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;

namespace ddNet.Logic.ABV.AI
{
    /// <summary>
    /// The simplest legal player: the first village field the rules let it take, the first answer
    /// the rules accept to every prompt, its animals on the first fields with room, then it ends
    /// its action or turn. Whether a move is allowed is asked of the rules themselves (RulesProbe);
    /// a worker field or an answer is only taken when the prompts it opens can be answered too.
    /// The other AIs build on it and fall back to its choices.
    /// </summary>
    public class ABVTestAI : IabvAI
    {
        /// <summary>
        /// How many prompts deep a move is followed to see that it can be finished.
        /// </summary>
        private const int LookAhead = 4;

        public virtual void DoPlaceWorker(Game game, Player player, IABVMessageManager mm)
        {
            var description = game.PlayerRoundDescriptions[player.Id];
            if (game.GamePhase != GamePhase.WorkPhase || game.CurrentPlayer != player.Id || player.ActionsLeft <= 0
                || description.WorkerPlaced || description.ActionToComplete != null)
            {
                return;
            }
            var candidates = WorkerMoves(game, player);
            Send(FindMove(game, player, candidates, LookAhead) ?? FindMove(game, player, candidates, 0), game, player, mm);
        }

        public virtual void DoActionDone(Game game, Player player, IABVMessageManager mm)
        {
            var description = game.PlayerRoundDescriptions[player.Id];
            if (game.GamePhase != GamePhase.WorkPhase || game.CurrentPlayer != player.Id || !description.WorkerPlaced)
            {
                return;
            }
            if (description.ActionToComplete != null)
            {
                AnswerPrompt(game, player, mm);
                return;
            }
            Send(AnimalMove(game, player) ?? AIMove.EndAction(), game, player, mm);
        }

        public virtual void DoBreedingPhase(Game game, Player player, IABVMessageManager mm)
        {
            var description = game.PlayerRoundDescriptions[player.Id];
            if (game.GamePhase != GamePhase.BreedingPhase || description.TurnEnded)
            {
                return;
            }
            if (description.ActionToComplete != null)
            {
                AnswerPrompt(game, player, mm);
                return;
            }
            Send(AnimalMove(game, player) ?? AIMove.EndTurn(), game, player, mm);
        }

        public virtual void DoPlaceBorders(Game game, Player player, IABVMessageManager mm)
        {
            AnswerPrompt(game, player, mm);
        }

        public virtual void DoPlaceFutterTrog(Game game, Player player, IABVMessageManager mm)
        {
            AnswerPrompt(game, player, mm);
        }

        public virtual void DoUpgradeStall(Game game, Player player, IABVMessageManager mm)
        {
            AnswerPrompt(game, player, mm);
        }

        public virtual void DoUpgradeWohnhuette(Game game, Player player, IABVMessageManager mm)
        {
            AnswerPrompt(game, player, mm);
        }

        public virtual void DoPlaceBuilding(Game game, Player player, IABVMessageManager mm)
        {
            AnswerPrompt(game, player, mm);
        }

        public virtual void DoChooseSpecialBuilding(Game game, Player player, IABVMessageManager mm)
        {
            AnswerPrompt(game, player, mm);
        }

        public virtual void DoEarnFarmField(Game game, Player player, IABVMessageManager mm)
        {
            AnswerPrompt(game, player, mm);
        }

        public virtual void DoOptional(Game game, Player player, IABVMessageManager mm)
        {
            AnswerPrompt(game, player, mm);
        }

        public virtual void DoPayRessource(Game game, Player player, int amount, IABVMessageManager mm)
        {
            AnswerPrompt(game, player, mm);
        }

        public virtual void DoPlayerEarnChosenAnimal(Game game, Player player, List<AnimalType> animalTypes, IABVMessageManager mm)
        {
            AnswerPrompt(game, player, mm);
        }

        public virtual void DoPlayerPayChosenAnimal(Game game, Player player, List<AnimalType> animalTypes, IABVMessageManager mm)
        {
            AnswerPrompt(game, player, mm);
        }

        /// <summary>
        /// Answers the player's open prompt with the first answer that can be finished, else with
        /// the first one the rules allow.
        /// </summary>
        private void AnswerPrompt(Game game, Player player, IABVMessageManager mm)
        {
            if (RulesProbe.OpenPrompt(game, player.Id) == null)
            {
                return;
            }
            var candidates = PromptMoves(game, player);
            Send(FindMove(game, player, candidates, LookAhead) ?? FindMove(game, player, candidates, 0), game, player, mm);
        }

        private void Send(AIMove move, Game game, Player player, IABVMessageManager mm)
        {
            if (move == null)
            {
                return;
            }
            Sending(move, game, player);
            move.Send(player.Id, mm);
        }

        /// <summary>
        /// The first of candidates the rules allow whose prompts (depth deep) can be answered too;
        /// null when there is none.
        /// </summary>
        private AIMove FindMove(Game game, Player player, List<AIMove> candidates, int depth)
        {
            Game copy = null;
            foreach (var move in candidates)
            {
                copy = copy ?? RulesProbe.Copy(game);
                var result = RulesProbe.Try(copy, player.Id, move);
                if (result == RulesProbe.Result.Refused)
                {
                    continue;
                }
                if (result == RulesProbe.Result.Allowed)
                {
                    var after = copy.Players[player.Id];
                    if (depth <= 0 || RulesProbe.OpenPrompt(copy, player.Id) == null
                        || FindMove(copy, after, PromptMoves(copy, after), depth - 1) != null)
                    {
                        return move;
                    }
                }
                copy = null;
            }
            return null;
        }

        /// <summary>
        /// The worker fields to try, best first: here every field in the order of ActionFieldType.
        /// </summary>
        private protected virtual List<AIMove> WorkerMoves(Game game, Player player)
        {
            return FreeFields(game).Select(AIMove.Worker).ToList();
        }

        /// <summary>
        /// The answers to try for the open prompt, best first: here every answer of the kind the
        /// prompt waits for in plain order (single fields or fences by id), "done" last.
        /// </summary>
        private protected virtual List<AIMove> PromptMoves(Game game, Player player)
        {
            var moves = new List<AIMove>();
            var farm = player.Farm;
            switch (game.PlayerRoundDescriptions[player.Id].ReplyType)
            {
                case ReplyType.PlaceObject:
                    if (RulesProbe.Asking(game, player.Id) is PlaceBorderAction)
                    {
                        moves.AddRange(farm.FarmFieldBorders.Values.Where(b => !b.Occupied).OrderBy(b => b.Id).Select(b => AIMove.Objects(new List<int> { b.Id })));
                    }
                    else
                    {
                        moves.AddRange(farm.FarmFields.Keys.OrderBy(id => id).Select(id => AIMove.Objects(new List<int> { id })));
                    }
                    break;
                case ReplyType.Direction:
                    moves.AddRange(new[] { BorderDirection.Left, BorderDirection.Right, BorderDirection.Top, BorderDirection.Bottom }.Select(AIMove.Side));
                    break;
                case ReplyType.Ressource:
                    moves.AddRange(new[] { RessourceType.Wood, RessourceType.Stone, RessourceType.Reed }.Select(AIMove.ChooseRessource));
                    break;
                case ReplyType.Animal:
                    moves.AddRange(GameLogicController.AnimalKinds.Select(AIMove.ChooseAnimal));
                    break;
                case ReplyType.Building:
                    moves.AddRange(game.AvailableBuildings.Select(AIMove.ChooseBuilding));
                    break;
                case ReplyType.Optional:
                    moves.Add(AIMove.Optional(true));
                    moves.Add(AIMove.Optional(false));
                    break;
            }
            moves.Add(AIMove.CompleteDone());
            return moves;
        }

        /// <summary>
        /// The next unplaced animals to put on the farm, null when none can go anywhere: here the
        /// kinds in order, each onto the first field with room (as much as it takes).
        /// </summary>
        private protected virtual AIMove AnimalMove(Game game, Player player)
        {
            var unplaced = PlayerController.GetUnplacedAnimals(player);
            foreach (var kind in GameLogicController.AnimalKinds.Where(k => unplaced.ContainsKey(k) && unplaced[k] > 0))
            {
                foreach (var field in player.Farm.FarmFields.Values.OrderBy(f => f.Id))
                {
                    var room = FarmController.FreeRoom(player.Farm, field, kind);
                    if (room > 0)
                    {
                        return AIMove.PlaceAnimal(kind, Math.Min(room, unplaced[kind]), field.Id);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Called with each move just before it is sent.
        /// </summary>
        private protected virtual void Sending(AIMove move, Game game, Player player)
        {
        }

        /// <summary>
        /// The village fields without a worker, in the order of ActionFieldType.
        /// </summary>
        private protected static IEnumerable<ActionFieldType> FreeFields(Game game)
        {
            return game.ActionFields.Where(kv => kv.Value.OccupiedBy == Guid.Empty).Select(kv => kv.Key).OrderBy(t => t);
        }
    }
}
