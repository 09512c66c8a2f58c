using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.ABV.Model;

namespace ddNet.Logic.ABV.AI
{
    /// <summary>
    /// An AI that plays the moves its text templates name, in order. Of several templates it plays
    /// one per game (chosen by the game's id); everything a template does not name, or names but
    /// the rules do not allow at that moment, it plays as ABVTestAI does, so it never stalls.
    /// <para>
    /// Template format: one line per worker the AI places, in the order it places them (lines may
    /// also be separated by ';'; blank lines and lines starting with '#' are skipped; case is
    /// ignored):
    /// <code>FIELD [ANSWER ...]</code>
    /// FIELD is the village field: an ActionFieldType name (Forestry, Farm, CollectionSite, Quarry,
    /// FutterTrog, Stallstallung, EarnFarmFields, ClayPit, Breeding, Swamp, Fishing, Fortress,
    /// SpecialBuilding) or its short name (Wood3, Wood1, Stone1, Stone2, Troughs, Stalls,
    /// Expansion, ReedSheep, PigSheep, CowPig, HorseSheep). The ANSWERs answer, in order, the
    /// prompts that worker's action opens: a BuildingType name (the special building chosen),
    /// Left or Right (the side the farm grows on), yes or no (an optional step, e.g. the stall
    /// field's "upgrade instead of build"), Wood, Stone or Reed (a resource chosen or paid with),
    /// Sheep, Pig, Cow or Horse (an animal chosen), field or fence ids joined by commas such as
    /// 0,1,4 (what is placed), or done (leave the step). An answer that fits none of that worker's
    /// prompts is dropped when the action ends. When the lines run out the AI plays on as the test
    /// AI. Example, three turns:
    /// <code>
    /// Wood3
    /// Fortress Kehlhof 0
    /// Expansion Right done
    /// </code>
    /// </para>
    /// </summary>
    public class ABVTemplateAI : ABVTestAI
    {
        private static readonly Dictionary<string, ActionFieldType> ShortNames = new Dictionary<string, ActionFieldType>(StringComparer.OrdinalIgnoreCase)
        {
            { "Wood3", ActionFieldType.Forestry },
            { "Wood1", ActionFieldType.Farm },
            { "Stone1", ActionFieldType.CollectionSite },
            { "Stone2", ActionFieldType.Quarry },
            { "Troughs", ActionFieldType.FutterTrog },
            { "Stalls", ActionFieldType.Stallstallung },
            { "Expansion", ActionFieldType.EarnFarmFields },
            { "ReedSheep", ActionFieldType.ClayPit },
            { "PigSheep", ActionFieldType.Breeding },
            { "CowPig", ActionFieldType.Swamp },
            { "HorseSheep", ActionFieldType.Fishing }
        };

        private readonly List<List<string[]>> templates;

        /// <summary>
        /// Where each player of each game stands in its template.
        /// </summary>
        private readonly Dictionary<Tuple<Guid, Guid>, Progress> progress = new Dictionary<Tuple<Guid, Guid>, Progress>();

        public ABVTemplateAI(string[] templates)
        {
            this.templates = (templates ?? new string[0]).Select(Parse).ToList();
        }

        private class Progress
        {
            internal List<string[]> Lines;
            internal int Next;
            internal List<string> Answers = new List<string>();
        }

        private static List<string[]> Parse(string template)
        {
            return (template ?? string.Empty).Split('\n', '\r', ';')
                .Select(line => line.Trim())
                .Where(line => line.Length > 0 && !line.StartsWith("#"))
                .Select(line => line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                .ToList();
        }

        private Progress ProgressOf(Game game, Player player)
        {
            var key = Tuple.Create(game.Id, player.Id);
            Progress state;
            if (!progress.TryGetValue(key, out state))
            {
                var lines = templates.Count == 0 ? new List<string[]>()
                    : templates[(int)((uint)game.Id.GetHashCode() % (uint)templates.Count)];
                state = new Progress { Lines = lines };
                progress[key] = state;
            }
            return state;
        }

        private protected override List<AIMove> WorkerMoves(Game game, Player player)
        {
            var moves = base.WorkerMoves(game, player);
            var state = ProgressOf(game, player);
            ActionFieldType field;
            if (state.Next < state.Lines.Count && TryField(state.Lines[state.Next][0], out field))
            {
                var move = AIMove.Worker(field);
                move.Token = state.Lines[state.Next][0];
                moves.Insert(0, move);
            }
            return moves;
        }

        private static bool TryField(string word, out ActionFieldType field)
        {
            return ShortNames.TryGetValue(word, out field)
                   || (Enum.TryParse(word, true, out field) && field != ActionFieldType.None && !int.TryParse(word, out _));
        }

        private protected override List<AIMove> PromptMoves(Game game, Player player)
        {
            var moves = base.PromptMoves(game, player);
            var reply = game.PlayerRoundDescriptions[player.Id].ReplyType;
            foreach (var word in ProgressOf(game, player).Answers)
            {
                var move = Answer(word, reply);
                if (move != null)
                {
                    move.Token = word;
                    moves.Insert(0, move);
                    break;
                }
            }
            return moves;
        }

        /// <summary>
        /// The answer word names for a prompt waiting for reply, null when it names none.
        /// </summary>
        private static AIMove Answer(string word, ReplyType reply)
        {
            if (string.Equals(word, "done", StringComparison.OrdinalIgnoreCase))
            {
                return AIMove.CompleteDone();
            }
            if (int.TryParse(word.Split(',')[0], out _))
            {
                var ids = new List<int>();
                foreach (var part in word.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int id;
                    if (!int.TryParse(part, out id))
                    {
                        return null;
                    }
                    ids.Add(id);
                }
                return reply == ReplyType.PlaceObject ? AIMove.Objects(ids) : null;
            }
            switch (reply)
            {
                case ReplyType.Building:
                    BuildingType building;
                    return Enum.TryParse(word, true, out building) ? AIMove.ChooseBuilding(building) : null;
                case ReplyType.Direction:
                    BorderDirection direction;
                    return Enum.TryParse(word, true, out direction) ? AIMove.Side(direction) : null;
                case ReplyType.Ressource:
                    RessourceType ressource;
                    return Enum.TryParse(word, true, out ressource) ? AIMove.ChooseRessource(ressource) : null;
                case ReplyType.Animal:
                    AnimalType animal;
                    return Enum.TryParse(word, true, out animal) ? AIMove.ChooseAnimal(animal) : null;
                case ReplyType.Optional:
                    if (string.Equals(word, "yes", StringComparison.OrdinalIgnoreCase) || string.Equals(word, "no", StringComparison.OrdinalIgnoreCase))
                    {
                        return AIMove.Optional(string.Equals(word, "yes", StringComparison.OrdinalIgnoreCase));
                    }
                    return null;
            }
            return null;
        }

        /// <summary>
        /// A worker placed uses up the template's line (its answers wait for the prompts); an
        /// answer sent uses up its word; the end of the action drops the words left over.
        /// </summary>
        private protected override void Sending(AIMove move, Game game, Player player)
        {
            var state = ProgressOf(game, player);
            switch (move.Kind)
            {
                case AIMove.MoveKind.PlaceWorker:
                    state.Answers.Clear();
                    if (state.Next < state.Lines.Count)
                    {
                        if (move.Token != null)
                        {
                            state.Answers.AddRange(state.Lines[state.Next].Skip(1));
                        }
                        state.Next++;
                    }
                    break;
                case AIMove.MoveKind.EndAction:
                    state.Answers.Clear();
                    break;
                default:
                    if (move.Token != null)
                    {
                        state.Answers.Remove(move.Token);
                    }
                    break;
            }
        }
    }
}
