/*
 * Keeps one static table of building rows and turns it into per-game Building objects and build
 * actions. CreateAllBuildings picks the rows for a new game. GetBuilding reads the game's own copy
 * first and falls back to the table, and CreateBuildAction, ApplyEffect, EffectScoreAtScoring and
 * NeighbourCapacity all look buildings up through it. SetBuilding keeps FarmField.Building,
 * Farm.Buildings and Game.AvailableBuildings in step. ApplyEffect reads the farm's fields as they
 * stand, so its neighbour and row counts reflect whatever is already placed. An effect either
 * changes player state at once, returns an action still to be answered, or is only reported and
 * counted later at scoring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.ABV.Model.Actions;
using ddNet.Logic.ABV.Model.Preconditions;

namespace ddNet.Logic.ABV.Controllers
{
    /// <summary>
    /// The building table (every building kind: cost, points, room for animals, effect) and what
    /// building does to a farm: standing on a field, its effect when it is built, and its share of
    /// the score and of the room for animals.
    /// <para>
    /// The base game has the dwelling (Wohnhuette, not built), the stall (Stall, from the stall
    /// field, upgraded there to Stallung) and four special buildings; the expansion adds the other
    /// special buildings (GetExpansion1Buildings). Costs in WoodStone are paid in wood or in stone.
    /// </para>
    /// </summary>
    public class BuildingController
    {
        /// <summary>
        /// How a building is built.
        /// </summary>
        private enum BuildKind
        {
            /// <summary>Not built (the dwelling every farm starts with).</summary>
            None,
            /// <summary>On a free field (PlaceBuildingAction).</summary>
            Place,
            /// <summary>By upgrading a stall (UpgradeStallAction).</summary>
            UpgradeStall,
            /// <summary>By upgrading the dwelling (UpgradeWohnhuetteAction).</summary>
            UpgradeWohnhuette
        }

        /// <summary>
        /// One row of the building table. ToBuilding copies rows into Building objects, and
        /// CreateBuildAction reads them directly; no row is handed out or changed.
        /// </summary>
        private class Definition
        {
            public BuildingType Type;
            /// <summary>
            /// Holds only positive amounts (see Cost); an empty dictionary means the building is
            /// free, as the dwelling is.
            /// </summary>
            public Dictionary<RessourceType, int> Cost;
            public float Points;
            /// <summary>
            /// Null when the building gives no room for animals; ToBuilding turns null into an
            /// empty dictionary.
            /// </summary>
            public Dictionary<AnimalType, int> Capacity;
            public BuildKind Kind;
            public BuildingEffect Effect;
            /// <summary>
            /// Cast to int by most effects. ScorePerRessource and the scoring of ScoreByMinAnimals
            /// use it as a float, so Baustoffdepot's 0.5 keeps its half point there.
            /// </summary>
            public float EffectValue;
            /// <summary>
            /// Where a placed building may stand; null makes NewBuildAction use rows 0 to 2. The
            /// same precondition object is shared by every build action made from this row, in
            /// every game.
            /// </summary>
            public IPrecondition Placement;
        }

        /// <summary>
        /// The special buildings of the base game.
        /// </summary>
        private static readonly BuildingType[] BaseBuildings =
        {
            BuildingType.Fachwerkhaus, BuildingType.Liegestallung, BuildingType.Kehlhof, BuildingType.Bauschreinerei
        };

        /// <summary>
        /// The building table, in the order AllBuildings lists it.
        /// </summary>
        private static readonly List<Definition> Table = new List<Definition>
        {
            // The farm's own buildings.
            Def(BuildingType.Wohnhuette, Cost(), 0, Room(AnimalType.Any, 1), BuildKind.None),
            Def(BuildingType.Stall, Cost(stone: 3), 1, Room(AnimalType.Any, 3)),
            Def(BuildingType.Stallung, Cost(woodStone: 5), 3, Room(AnimalType.Any, 5), BuildKind.UpgradeStall),

            // The base game's special buildings.
            Def(BuildingType.Fachwerkhaus, Cost(wood: 2, stone: 2, reed: 1), 4, Room(AnimalType.Any, 1), BuildKind.UpgradeWohnhuette),
            Def(BuildingType.Liegestallung, Cost(woodStone: 5, reed: 1), 4, Room(AnimalType.Any, 6), BuildKind.UpgradeStall),
            Def(BuildingType.Kehlhof, Cost(wood: 3, stone: 1), 2, null, effect: BuildingEffect.OptionalAction),
            Def(BuildingType.Bauschreinerei, Cost(wood: 2, stone: 1), 2, null, effect: BuildingEffect.OptionalAction),

            // The expansion's special buildings.
            Def(BuildingType.Anlehnhaus, Cost(wood: 1, stone: 1, reed: 1), 2, null, placement: NextTo(BuildingType.Wohnhuette)),
            Def(BuildingType.Aufzuchtstation, Cost(wood: 2, stone: 1), 1, Room(AnimalType.Any, 2)),
            Def(BuildingType.Baubetrieb, Cost(wood: 2, stone: 2), 3, null),
            Def(BuildingType.Baustoffdepot, Cost(wood: 2, reed: 1), 1, null, effect: BuildingEffect.ScorePerRessource, value: 0.5f),
            Def(BuildingType.Baustoffhalle, Cost(wood: 3, stone: 2), 3, null),
            Def(BuildingType.Besamungsstation, Cost(wood: 1, stone: 2), 2, null, effect: BuildingEffect.MinAnimalToReproduce, value: 1),
            Def(BuildingType.Biohof, Cost(wood: 2, stone: 1, reed: 1), 2, null, effect: BuildingEffect.ScoreByMinAnimals, value: 2),
            Def(BuildingType.Blockhuette, Cost(wood: 3), 2, null),
            Def(BuildingType.Eckhaus, Cost(wood: 2, stone: 1, reed: 1), 3, null, placement: Rows(0, 2)),
            Def(BuildingType.Ententeich, Cost(stone: 2), 2, null),
            Def(BuildingType.Futterlager, Cost(wood: 2, stone: 1), 2, null),
            Def(BuildingType.Futterruebenfeld, Cost(wood: 1), 1, null),
            Def(BuildingType.Futterstation, Cost(wood: 1, stone: 1), 2, null, placement: new FutterTrogFieldPrecondition()),
            Def(BuildingType.Gasthaus, Cost(wood: 2, stone: 2, reed: 1), 4, null),
            Def(BuildingType.Gemeinschaftshaus, Cost(wood: 2, stone: 2, reed: 1), 2, null, effect: BuildingEffect.ScorePerNeighbourFieldWithBuilding, value: 1),
            Def(BuildingType.Gestuet, Cost(wood: 2, stone: 2, reed: 1), 2, Room(AnimalType.Horse, 3)),
            Def(BuildingType.GrosserAnbau, Cost(wood: 2, stone: 2, reed: 1), 4, null, placement: NextTo(BuildingType.Wohnhuette)),
            Def(BuildingType.Gutshof, Cost(wood: 3, stone: 3, reed: 1), 5, null),
            Def(BuildingType.Handelshof, Cost(wood: 2, stone: 2), 3, null),
            Def(BuildingType.Heimwerkstatt, Cost(wood: 2, stone: 1), 2, null),
            Def(BuildingType.Heuschober, Cost(wood: 2, reed: 1), 1, Room(AnimalType.Any, 2)),
            Def(BuildingType.Heustock, Cost(wood: 1, reed: 1), 1, null),
            Def(BuildingType.Hofbrunnen, Cost(stone: 2), 1, null),
            Def(BuildingType.Hofladen, Cost(wood: 2, stone: 1, reed: 1), 2, null),
            Def(BuildingType.Hofzimmerei, Cost(wood: 3, stone: 1), 2, null),
            Def(BuildingType.Holzhandlung, Cost(wood: 1, stone: 2), 2, null, effect: BuildingEffect.Discount, value: 1),
            Def(BuildingType.Huettenausbau, Cost(wood: 1, stone: 2, reed: 1), 3, null, placement: NextTo(BuildingType.Wohnhuette)),
            Def(BuildingType.Hundezwinger, Cost(wood: 1, stone: 1), 4, null, effect: BuildingEffect.LostScorePerBuildingInRow, value: 1),
            Def(BuildingType.Hutweidenhuette, Cost(wood: 2, reed: 1), 1, null, effect: BuildingEffect.AnimalCapacityToFreeNeighbours, value: 1),
            Def(BuildingType.KleinerAnbau, Cost(wood: 1, stone: 1), 2, null, placement: NextTo(BuildingType.Wohnhuette)),
            Def(BuildingType.Knechthuette, Cost(wood: 3, stone: 1, reed: 1), 2, null, effect: BuildingEffect.AddActionTime, value: 1),
            Def(BuildingType.Kontor, Cost(wood: 1, stone: 2, reed: 1), 3, null),
            Def(BuildingType.Kuhstall, Cost(wood: 2, stone: 2), 1, Room(AnimalType.Cow, 3)),
            Def(BuildingType.Lagerstaette, Cost(wood: 2), 1, null),
            Def(BuildingType.Landhaus, Cost(wood: 2, stone: 3, reed: 1), 4, null),
            Def(BuildingType.Landsitz, Cost(wood: 3, stone: 3, reed: 2), 6, null),
            Def(BuildingType.Reiterhof, Cost(wood: 3, stone: 2), 3, Room(AnimalType.Horse, 2)),
            Def(BuildingType.Rentamt, Cost(wood: 1, stone: 3, reed: 1), 4, null),
            Def(BuildingType.Rinderfarm, Cost(wood: 3, stone: 3), 3, Room(AnimalType.Cow, 4)),
            Def(BuildingType.Rinderhof, Cost(wood: 2, stone: 2, reed: 1), 2, Room(AnimalType.Cow, 3)),
            Def(BuildingType.Saegewerk, Cost(wood: 3, stone: 1), 2, null),
            Def(BuildingType.Scheune, Cost(wood: 3, stone: 1, reed: 1), 2, Room(AnimalType.Any, 3)),
            Def(BuildingType.Schilfhuette, Cost(wood: 1, reed: 2), 2, null),
            Def(BuildingType.Schutzhuette, Cost(wood: 2), 1, Room(AnimalType.Any, 2)),
            Def(BuildingType.Schweinestall, Cost(wood: 2, stone: 1), 1, Room(AnimalType.Pig, 3)),
            Def(BuildingType.Steinhauerei, Cost(wood: 1, stone: 3), 2, null),
            Def(BuildingType.Tennenmeisterei, Cost(wood: 2, stone: 2), 3, null),
            Def(BuildingType.Tischlerei, Cost(wood: 3, stone: 1), 2, null),
            Def(BuildingType.Viehmarkt, Cost(wood: 2, stone: 2), 2, null, effect: BuildingEffect.TradeAnimal, value: 2),
            Def(BuildingType.Werkstaette, Cost(wood: 2, stone: 1), 2, null),
            Def(BuildingType.Wildschweinegehege, Cost(wood: 3), 1, Room(AnimalType.Pig, 4)),
            Def(BuildingType.Wohnstallhaus, Cost(wood: 2, stone: 2, reed: 1), 3, Room(AnimalType.Any, 2)),
            Def(BuildingType.Zaunmeisterei, Cost(wood: 2, stone: 1), 2, null),
            Def(BuildingType.Zuchtstation, Cost(wood: 2, stone: 1), 1, null, effect: BuildingEffect.EarnChosenAnimal, value: 1)
        };

        /// <summary>
        /// The expansion's special buildings, by BuildingType name (the names CreateNewGame's
        /// selected buildings and the new-game screen use).
        /// </summary>
        public static List<string> GetExpansion1Buildings()
        {
            // Kind None drops the dwelling, and the two stalls and BaseBuildings are dropped by
            // type. That leaves the expansion rows in table order, from "Anlehnhaus" to
            // "Zuchtstation".
            return Table.Where(d => d.Kind != BuildKind.None && d.Type != BuildingType.Stall && d.Type != BuildingType.Stallung
                                    && !BaseBuildings.Contains(d.Type))
                        .Select(d => d.Type.ToString()).ToList();
        }

        /// <summary>
        /// The building table of a new game: the farm's buildings, the base game's special
        /// buildings and the selected expansion buildings (unknown names are left out).
        /// </summary>
        internal static Dictionary<BuildingType, Building> CreateAllBuildings(List<string> selectedBuildings)
        {
            var expansion = GetExpansion1Buildings();
            var chosen = new HashSet<BuildingType>();
            // selectedBuildings must not be null. Duplicates collapse in the set. A name is taken
            // only if it is an expansion building that parses, so a base name such as "Kehlhof" or
            // an unknown name is skipped here.
            foreach (var name in selectedBuildings)
            {
                BuildingType type;
                if (expansion.Contains(name) && Enum.TryParse(name, out type))
                {
                    chosen.Add(type);
                }
            }
            // Example: the selection "Gasthaus", "Gasthaus", "Foo" gives the dwelling, Stall,
            // Stallung, the four base buildings and Gasthaus, eight entries in all.
            var result = new Dictionary<BuildingType, Building>();
            foreach (var definition in Table)
            {
                if (definition.Kind == BuildKind.None || definition.Type == BuildingType.Stall || definition.Type == BuildingType.Stallung
                    || BaseBuildings.Contains(definition.Type) || chosen.Contains(definition.Type))
                {
                    // Each game gets its own Building with copied cost and room dictionaries, so
                    // changing one game's entries leaves the table and other games as they are.
                    result[definition.Type] = ToBuilding(definition);
                }
            }
            return result;
        }

        /// <summary>
        /// The special buildings among a game's building table (all but the farm's own).
        /// </summary>
        internal static List<BuildingType> SpecialBuildings(Dictionary<BuildingType, Building> allBuildings)
        {
            // For a table made by CreateAllBuildings, this is the four base buildings plus the
            // chosen expansion ones; the order follows the dictionary's keys.
            return allBuildings.Keys.Where(t => t != BuildingType.Wohnhuette && t != BuildingType.Stall && t != BuildingType.Stallung).ToList();
        }

        /// <summary>
        /// The table entry of type in game (the game's own table, else the building table).
        /// </summary>
        internal static Building GetBuilding(Game game, BuildingType type)
        {
            Building building;
            // A game with no table (AllBuildings null), or a type its table lacks, such as an
            // expansion building that was not chosen, falls back to the static table.
            if (game.AllBuildings != null && game.AllBuildings.TryGetValue(type, out building))
            {
                return building;
            }
            var definition = Table.FirstOrDefault(d => d.Type == type);
            // A type with no row, EmptyFarm among them, gets a default Building. That lets callers
            // such as NeighbourCapacity look up any field's building without checking first.
            return definition == null ? new Building() : ToBuilding(definition);
        }

        /// <summary>
        /// A new action that builds type, as the building table has it (null for the dwelling).
        /// </summary>
        internal static ActionBase CreateBuildAction(Game game, BuildingType type)
        {
            // The cost comes from the game's entry, while the kind and placement come from the
            // static row. A game whose entry has a different cost builds at that cost.
            var building = GetBuilding(game, type);
            var definition = Table.FirstOrDefault(d => d.Type == type);
            // Null both for a type with no row and for the dwelling, whose kind None has no case
            // in NewBuildAction.
            return definition == null ? null : NewBuildAction(definition, building.Cost);
        }

        /// <summary>
        /// Whether type is a stall (the movable buildings).
        /// </summary>
        internal static bool IsStall(BuildingType type)
        {
            return type == BuildingType.Stall || type == BuildingType.Stallung || type == BuildingType.Liegestallung;
        }

        /// <summary>
        /// Puts type onto the player's field (EmptyFarm clears it) and keeps Farm.Buildings and the
        /// special buildings still to be had in step.
        /// </summary>
        internal static void SetBuilding(Game game, Player player, int fieldId, BuildingType type)
        {
            var farm = player.Farm;
            var field = farm.FarmFields[fieldId];
            List<int> ids;
            // Takes fieldId out of the list of the building the field held; EmptyFarm is never
            // tracked in Farm.Buildings.
            if (field.Building != BuildingType.EmptyFarm && farm.Buildings.TryGetValue(field.Building, out ids))
            {
                ids.Remove(fieldId);
                if (ids.Count == 0)
                {
                    // A kind with no fields left loses its key, so Farm.Buildings holds only kinds
                    // that stand on the farm. EffectScoreAtScoring loops over those keys.
                    farm.Buildings.Remove(field.Building);
                }
            }
            field.Building = type;
            if (type == BuildingType.EmptyFarm)
            {
                // Clearing a field ends here: nothing is added to Farm.Buildings, and
                // AvailableBuildings is not touched.
                return;
            }
            if (!farm.Buildings.TryGetValue(type, out ids))
            {
                farm.Buildings[type] = ids = new List<int>();
            }
            ids.Add(fieldId);
            // Every placement takes the kind out of the offer. Example: field 5 holds Stall, with
            // Stall mapped to [5, 8]; setting Stallung leaves Stall with [8] and adds Stallung
            // with [5].
            game.AvailableBuildings.Remove(type);
        }

        /// <summary>
        /// The effect of type, just built on fieldId, takes hold and is reported. Returns the action
        /// the effect still needs the player's answers for, or null.
        /// </summary>
        internal static ActionBase ApplyEffect(Game game, Player player, BuildingType type, int fieldId, IABVMessageManager mm)
        {
            // Effect and value come from the game's entry, so a game's own value wins over the
            // table's.
            var building = GetBuilding(game, type);
            var value = building.EffectValue;
            var farm = player.Farm;
            var field = farm.FarmFields[fieldId];
            switch (building.Effect)
            {
                // Only reported here; the points are added at scoring by EffectScoreAtScoring.
                case BuildingEffect.ScorePerRessource:
                    mm.DisplayPlayerEarnScorePerRessource(player.Id, value);
                    break;
                case BuildingEffect.ScorePerNeighbourFieldWithBuilding:
                    // Counts the built neighbours at this moment, at most four. With value 1 and
                    // three built neighbours, 3 points go into EffectScore once and are not
                    // recounted later.
                    var withBuilding = Neighbours(farm, field).Count(n => n.Building != BuildingType.EmptyFarm);
                    var earned = (int)(withBuilding * value);
                    player.EffectScore += earned;
                    mm.DisplayPlayerEarnScorePerNeighbourFieldWithBuildingAction(player.Id, earned);
                    break;
                case BuildingEffect.ScoreByMinAnimals:
                    mm.DisplayPlayerEarnScoreByMinAnimalsAction(player.Id, (int)ScoreByMinAnimals(player, value));
                    break;
                case BuildingEffect.LostScorePerBuildingInRow:
                    // Other built fields in the same row, sorted by id; the new building does not
                    // count itself. With value 1 and built fields 2 and 4 in its row, the malus is
                    // 2 and [2, 4] is reported.
                    var inRow = farm.FarmFields.Values
                        .Where(f => f.Id != fieldId && f.RowType == field.RowType && f.Building != BuildingType.EmptyFarm)
                        .Select(f => f.Id).OrderBy(id => id).ToList();
                    var malus = (int)(inRow.Count * value);
                    player.EffectScore -= malus;
                    mm.DisplayPlayerLostScorePerBuildingInRowAction(player.Id, (int)value, malus, inRow);
                    break;
                case BuildingEffect.MinAnimalToReproduce:
                    // Sets the value rather than adding to it, so a second such building sets the
                    // same value again.
                    player.MinAnimalsToReproduce = (int)value;
                    mm.DisplaySetMinAnimalToReproduce(player.Id, (int)value);
                    break;
                case BuildingEffect.AnimalCapacityToFreeNeighbours:
                    var changed = new Dictionary<int, Dictionary<AnimalType, int>>();
                    // Only reports which free neighbours gain room. Nothing is stored;
                    // NeighbourCapacity works the room out from the neighbours each time it is
                    // asked.
                    foreach (var neighbour in Neighbours(farm, field).Where(n => n.Building == BuildingType.EmptyFarm))
                    {
                        changed[neighbour.Id] = new Dictionary<AnimalType, int> { { AnimalType.Any, (int)value } };
                    }
                    mm.DisplayAddAnimalCapacitiesToFreeNeighboursAction(player.Id, changed);
                    break;
                case BuildingEffect.AddActionTime:
                    // The worker is added at once by executing the action; its return value is not
                    // used.
                    new AddWorkerAction().Execute(game, player, mm);
                    break;
                case BuildingEffect.Discount:
                    int discount;
                    // TryGetValue leaves discount at 0 when there is no wood discount yet, so the
                    // first Holzhandlung gives 1 and each further one adds its value.
                    player.Discounts.TryGetValue(RessourceType.Wood, out discount);
                    player.Discounts[RessourceType.Wood] = discount + (int)value;
                    break;
                case BuildingEffect.OptionalAction:
                    // Kehlhof and Bauschreinerei give the player a standing optional action;
                    // CreateOptionalAction decides what it does.
                    player.AdditionalActions.Add(CreateOptionalAction(type));
                    break;
                case BuildingEffect.EarnChosenAnimal:
                    // Returned for the player to answer: a choice among AnimalKinds, with the
                    // table's Amount of 1.
                    return new EarnChosenAnimalAction { AnimalTypes = GameLogicController.AnimalKinds.ToList(), Amount = (int)value };
                case BuildingEffect.TradeAnimal:
                    // Trading needs an animal to pay with; a player with none gets no action, and
                    // the effect lapses.
                    if (!farm.RessourcePool.Animals.Any(kv => kv.Value > 0))
                    {
                        return null;
                    }
                    // Pays one chosen animal first, then earns a chosen kind with Amount 2,
                    // Viehmarkt's value.
                    return new ActionSequence
                    {
                        Actions = new List<ActionBase>
                        {
                            new PayChosenAnimalAction { Amount = 1 },
                            new EarnChosenAnimalAction { AnimalTypes = GameLogicController.AnimalKinds.ToList(), Amount = (int)value }
                        }
                    };
            }
            // Effects with nothing to ask, and BuildingEffect.None, end with no follow-up action.
            return null;
        }

        /// <summary>
        /// What the player's building effects add to the building score at scoring: points per
        /// resource held, and points per full set of the four animal kinds owned.
        /// </summary>
        internal static float EffectScoreAtScoring(Game game, Player player)
        {
            float score = 0;
            // Loops over built kinds, not fields, so each kind's effect counts once however many
            // fields it stands on.
            foreach (var kv in player.Farm.Buildings)
            {
                var building = GetBuilding(game, kv.Key);
                switch (building.Effect)
                {
                    case BuildingEffect.ScorePerRessource:
                        // WoodStone is left out of the sum. Baustoffdepot at 0.5, with wood 3,
                        // stone 2 and reed 1 held, adds 6 times 0.5 = 3.
                        var held = player.Farm.RessourcePool.Ressources.Where(r => r.Key != RessourceType.WoodStone).Sum(r => r.Value);
                        score += held * building.EffectValue;
                        break;
                    case BuildingEffect.ScoreByMinAnimals:
                        // Uses the animal counts at scoring, not the value reported when the
                        // building was placed.
                        score += ScoreByMinAnimals(player, building.EffectValue);
                        break;
                }
            }
            return score;
        }

        /// <summary>
        /// Room for any kind that buildings next to field give it while it is free.
        /// </summary>
        internal static int NeighbourCapacity(Game game, Farm farm, FarmField field)
        {
            // Only a free field gets room, and a null game has no table to read, so both cases
            // give 0.
            if (field.Building != BuildingType.EmptyFarm || game == null)
            {
                return 0;
            }
            var room = 0;
            foreach (var neighbour in Neighbours(farm, field))
            {
                // Each adjacent building with this effect adds its value; two Hutweidenhuette
                // neighbours with value 1 give a free field room for 2.
                var building = GetBuilding(game, neighbour.Building);
                if (building.Effect == BuildingEffect.AnimalCapacityToFreeNeighbours)
                {
                    room += (int)building.EffectValue;
                }
            }
            return room;
        }

        private static float ScoreByMinAnimals(Player player, float pointsPerSet)
        {
            // Full sets times pointsPerSet: counts 2, 3, 1 and 4 at 2 points give 1 times 2 = 2.
            // Animals is read by index, once for every kind in AnimalKinds.
            return GameLogicController.AnimalKinds.Min(k => player.Farm.RessourcePool.Animals[k]) * pointsPerSet;
        }

        private static IEnumerable<FarmField> Neighbours(Farm farm, FarmField field)
        {
            // Up to four fields; null results from the neighbour lookups are dropped, so fields
            // with missing neighbours have fewer.
            return new[] { field.TopNeighbour(farm), field.BottomNeighbour(farm), field.LeftNeighbour(farm), field.RightNeighbour(farm) }
                .Where(n => n != null);
        }

        /// <summary>
        /// The optional action a building gives: Kehlhof one resource of choice, Bauschreinerei
        /// moving a stall or trough; once per round each.
        /// </summary>
        private static OptionalAction CreateOptionalAction(BuildingType type)
        {
            ActionBase action;
            // Only Bauschreinerei gets the move action; any other type gets one resource of its
            // choice, and in the table only Kehlhof reaches that branch.
            if (type == BuildingType.Bauschreinerei)
            {
                action = new MoveStallTroughAction();
            }
            else
            {
                action = new EarnChosenRessourceAction { Amount = 1 };
            }
            // The LocaCode is the type's name after "Optional_", for example "Optional_Kehlhof".
            return new OptionalAction
            {
                LocaCode = "Optional_" + type,
                Action = action,
                Preconditions = new List<IPrecondition> { new OncePerRoundPrecondition() }
            };
        }

        private static ActionBase NewBuildAction(Definition definition, Dictionary<RessourceType, int> cost)
        {
            // The precondition gets its own copy of the cost, kept apart from the Building's Cost
            // and from the upgrade's PayDictionary.
            var canPay = new CanPayPrecondition { Cost = new Dictionary<RessourceType, int>(cost) };
            switch (definition.Kind)
            {
                case BuildKind.Place:
                    // Payment is checked together with the placement rule; buildings with no rule
                    // of their own may stand in rows 0, 1 or 2.
                    var preconditions = new List<IPrecondition> { canPay, definition.Placement ?? Rows(0, 1, 2) };
                    if (definition.Type == BuildingType.Stall)
                    {
                        // Only Stall also needs supply left on the Stallstallung field, and that
                        // check goes first in the list.
                        preconditions.Insert(0, new SupplyLeftPrecondition { Supply = ActionFieldType.Stallstallung });
                    }
                    return new PlaceBuildingAction { BuildingType = definition.Type, Preconditions = preconditions };
                case BuildKind.UpgradeStall:
                    // Every stall upgrade needs a Stall already built as well as the means to pay,
                    // and keeps its own copy of the cost to pay.
                    return new UpgradeStallAction
                    {
                        BuildingType = definition.Type,
                        PayDictionary = new Dictionary<RessourceType, int>(cost),
                        MaxAmount = definition.Type == BuildingType.Stallung ? 0 : 1,
                        Preconditions = new List<IPrecondition> { new HasBuildingPrecondition { BuildingType = BuildingType.Stall }, canPay }
                    };
                case BuildKind.UpgradeWohnhuette:
                    return new UpgradeWohnhuetteAction
                    {
                        BuildingType = definition.Type,
                        Preconditions = new List<IPrecondition> { new HasBuildingPrecondition { BuildingType = BuildingType.Wohnhuette }, canPay }
                    };
            }
            // Kind None, the dwelling, gets no build action.
            return null;
        }

        private static Building ToBuilding(Definition definition)
        {
            // Capacity null becomes an empty dictionary, so a Building's AnimalCapacity is never
            // null.
            return new Building
            {
                BuildAction = NewBuildAction(definition, definition.Cost),
                Cost = new Dictionary<RessourceType, int>(definition.Cost),
                Points = definition.Points,
                AnimalCapacity = definition.Capacity == null ? new Dictionary<AnimalType, int>() : new Dictionary<AnimalType, int>(definition.Capacity),
                Effect = definition.Effect,
                EffectValue = definition.EffectValue
            };
        }

        /// <summary>
        /// Kind defaults to Place, so only the dwelling and the three upgrade buildings pass a
        /// kind.
        /// </summary>
        private static Definition Def(BuildingType type, Dictionary<RessourceType, int> cost, float points, Dictionary<AnimalType, int> capacity,
            BuildKind kind = BuildKind.Place, BuildingEffect effect = BuildingEffect.None, float value = 0, IPrecondition placement = null)
        {
            return new Definition
            {
                Type = type, Cost = cost, Points = points, Capacity = capacity, Kind = kind, Effect = effect, EffectValue = value, Placement = placement
            };
        }

        private static Dictionary<RessourceType, int> Cost(int wood = 0, int stone = 0, int reed = 0, int woodStone = 0)
        {
            // Amounts of zero or less are left out, so Cost() is empty and each key present stands
            // for a real cost.
            var cost = new Dictionary<RessourceType, int>();
            if (wood > 0) cost[RessourceType.Wood] = wood;
            if (stone > 0) cost[RessourceType.Stone] = stone;
            if (reed > 0) cost[RessourceType.Reed] = reed;
            if (woodStone > 0) cost[RessourceType.WoodStone] = woodStone;
            return cost;
        }

        private static Dictionary<AnimalType, int> Room(AnimalType kind, int amount)
        {
            return new Dictionary<AnimalType, int> { { kind, amount } };
        }

        private static IPrecondition NextTo(BuildingType type)
        {
            return new NextToBuildingPrecondition { BuildingType = type };
        }

        private static IPrecondition Rows(params int[] rows)
        {
            // Rows(0, 2) lets a building stand only in rows 0 and 2, as for Eckhaus.
            return new RowEmptySpacePrecondition { RowTypes = rows.ToList() };
        }
    }
}
