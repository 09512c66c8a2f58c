using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.ABV.Model;

namespace ddNet.Logic.ABV.Controllers
{
    /// <summary>
    /// The farm's shape (columns of three fields with their borders), its pastures and the room it
    /// has for animals.
    /// <para>
    /// Room on a field: what stands on it (the building table's AnimalCapacity for its building),
    /// 2 for any kind when the field lies in a pasture (4 with a trough on it), 1 for any kind for a
    /// trough on a field outside a pasture, and what building effects add (AddEffectCapacities).
    /// A field, and a pasture as a whole, keeps one kind of animal at a time.
    /// </para>
    /// </summary>
    public class FarmController
    {
        /// <summary>
        /// Room per kind on a pasture field without a trough.
        /// </summary>
        internal const int PastureFieldCapacity = 2;

        /// <summary>
        /// Room for a trough on a field outside a pasture.
        /// </summary>
        internal const int LoneTroughCapacity = 1;

        /// <summary>
        /// The farm's room per kind (and Any for room that takes any kind), summed over its fields.
        /// </summary>
        public static Dictionary<AnimalType, int> GetAnimalCapacities(Farm farm)
        {
            var capacities = new Dictionary<AnimalType, int>
            {
                { AnimalType.Sheep, 0 },
                { AnimalType.Pig, 0 },
                { AnimalType.Cow, 0 },
                { AnimalType.Horse, 0 },
                { AnimalType.Any, 0 }
            };
            foreach (var field in farm.FarmFields.Values)
            {
                foreach (var kv in field.AnimalCapacities)
                {
                    capacities[kv.Key] += kv.Value;
                }
            }
            return capacities;
        }

        /// <summary>
        /// Works out the farm's pastures from its occupied borders and every field's room. With
        /// countPlacedAnimals, the farm's PlacedAnimals is recounted from the fields too.
        /// </summary>
        public static void RecalculateAnimalCapacity(Farm farm, Game game, bool countPlacedAnimals)
        {
            FindPastures(farm);

            foreach (var field in farm.FarmFields.Values)
            {
                var specific = new Dictionary<AnimalType, int>();
                var any = 0;
                Building building;
                if (game != null && game.AllBuildings != null && game.AllBuildings.TryGetValue(field.Building, out building)
                    && building.AnimalCapacity != null)
                {
                    foreach (var kv in building.AnimalCapacity)
                    {
                        if (kv.Key == AnimalType.Any)
                        {
                            any += kv.Value;
                        }
                        else
                        {
                            specific[kv.Key] = (specific.TryGetValue(kv.Key, out var v) ? v : 0) + kv.Value;
                        }
                    }
                }
                if (field.PastureId != -1)
                {
                    any += field.FutterTrog ? 2 * PastureFieldCapacity : PastureFieldCapacity;
                }
                else if (field.FutterTrog)
                {
                    any += LoneTroughCapacity;
                }
                AddEffectCapacities(farm, game, field, specific, ref any);

                var kind = KindKept(farm, field);
                var capacities = new Dictionary<AnimalType, int>();
                if (kind.HasValue)
                {
                    var room = any + (specific.TryGetValue(kind.Value, out var v) ? v : 0);
                    if (room > 0)
                    {
                        capacities[kind.Value] = room;
                    }
                }
                else
                {
                    foreach (var kv in specific.Where(kv => kv.Value > 0))
                    {
                        capacities[kv.Key] = kv.Value;
                    }
                    if (any > 0)
                    {
                        capacities[AnimalType.Any] = any;
                    }
                }
                field.AnimalCapacities = capacities;
            }

            if (countPlacedAnimals)
            {
                foreach (var kind in GameLogicController.AnimalKinds)
                {
                    farm.PlacedAnimals[kind] = farm.FarmFields.Values.Sum(f => f.CurrentAnimalsPresent.TryGetValue(kind, out var n) ? n : 0);
                }
            }
        }

        /// <summary>
        /// Adds the room building effects give to field (specific kinds, or any kind): a free
        /// field next to a building that gives its free neighbours room (the building table's
        /// AnimalCapacityToFreeNeighbours) gets that room for any kind.
        /// </summary>
        private static void AddEffectCapacities(Farm farm, Game game, FarmField field, Dictionary<AnimalType, int> specific, ref int any)
        {
            any += BuildingController.NeighbourCapacity(game, farm, field);
        }

        /// <summary>
        /// How many animals of animalType could still go onto field: the free room for that kind
        /// plus the free room for any kind, and none when the field or its pasture keeps another
        /// kind.
        /// </summary>
        internal static int FreeRoom(Farm farm, FarmField field, AnimalType animalType)
        {
            var kind = KindKept(farm, field);
            if (kind.HasValue && kind.Value != animalType)
            {
                return 0;
            }
            return field.UnusedFieldAnimalCapacity(animalType) + field.UnusedFieldAnimalCapacity(AnimalType.Any);
        }

        /// <summary>
        /// The kind of animal living on field, or in its pasture; null while there is none.
        /// </summary>
        private static AnimalType? KindKept(Farm farm, FarmField field)
        {
            IEnumerable<FarmField> fields = new[] { field };
            if (field.PastureId != -1 && farm.Pastures.TryGetValue(field.PastureId, out var pasture))
            {
                fields = pasture.FarmFields.Select(id => farm.FarmFields[id]);
            }
            foreach (var f in fields)
            {
                foreach (var kv in f.CurrentAnimalsPresent)
                {
                    if (kv.Value > 0)
                    {
                        return kv.Key;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A pasture is a group of fields joined by borders without fence whose outline is fenced
        /// all round (the farm's edge counts only where a fence stands on it). Its id is the
        /// smallest id of its fields.
        /// </summary>
        private static void FindPastures(Farm farm)
        {
            farm.Pastures = new Dictionary<int, Pasture>();
            foreach (var field in farm.FarmFields.Values)
            {
                field.PastureId = -1;
            }
            var seen = new HashSet<int>();
            foreach (var start in farm.FarmFields.Values.OrderBy(f => f.Id))
            {
                if (!seen.Add(start.Id))
                {
                    continue;
                }
                var group = new List<int>();
                var enclosed = true;
                var open = new Queue<FarmField>();
                open.Enqueue(start);
                while (open.Count > 0)
                {
                    var field = open.Dequeue();
                    group.Add(field.Id);
                    foreach (var borderId in field.FarmFieldBorders.Values)
                    {
                        var border = farm.FarmFieldBorders[borderId];
                        if (border.Occupied)
                        {
                            continue;
                        }
                        var other = border.GetOtherFarmField(field, farm.FarmFields);
                        if (other == null)
                        {
                            enclosed = false;
                        }
                        else if (seen.Add(other.Id))
                        {
                            open.Enqueue(other);
                        }
                    }
                }
                if (enclosed)
                {
                    var id = group.Min();
                    group.Sort();
                    farm.Pastures[id] = new Pasture { FarmFields = group };
                    foreach (var fieldId in group)
                    {
                        farm.FarmFields[fieldId].PastureId = id;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a column of three fields to the farm on the given side (Left or Right) of the
        /// column whose bottom field is fromField, with new ids from the game, and returns its bottom field. The
        /// column is the farm's first column when fromField is null.
        /// </summary>
        internal static FarmField AddColumn(Game game, Farm farm, FarmField fromField, BorderDirection side)
        {
            var nextFieldId = NextId(game, true);
            var nextBorderId = NextId(game, false);

            // The column's three fields, bottom (RowType 0) to top (RowType 2).
            var fields = new FarmField[3];
            for (var row = 0; row < 3; row++)
            {
                fields[row] = new FarmField { Id = nextFieldId++, RowType = row };
                farm.FarmFields[fields[row].Id] = fields[row];
            }

            // Four borders along the column: below the bottom field, between the fields, above the
            // top field.
            for (var i = 0; i < 4; i++)
            {
                var border = NewBorder(farm, ref nextBorderId);
                if (i > 0)
                {
                    fields[i - 1].FarmFieldBorders[BorderDirection.Top] = border.Id;
                    border.FarmFields.Add(fields[i - 1].Id);
                }
                if (i < 3)
                {
                    fields[i].FarmFieldBorders[BorderDirection.Bottom] = border.Id;
                    border.FarmFields.Add(fields[i].Id);
                }
            }

            // The side towards the old column shares its borders; the outer side gets new ones.
            var opposite = side == BorderDirection.Left ? BorderDirection.Right : BorderDirection.Left;
            var neighbour = fromField;
            for (var row = 0; row < 3; row++)
            {
                FarmFieldBorder inner;
                if (neighbour != null)
                {
                    inner = farm.FarmFieldBorders[neighbour.FarmFieldBorders[side]];
                }
                else
                {
                    inner = NewBorder(farm, ref nextBorderId);
                }
                inner.FarmFields.Add(fields[row].Id);
                fields[row].FarmFieldBorders[opposite] = inner.Id;

                var outer = NewBorder(farm, ref nextBorderId);
                outer.FarmFields.Add(fields[row].Id);
                fields[row].FarmFieldBorders[side] = outer.Id;

                if (neighbour != null)
                {
                    neighbour = neighbour.Neighbour(farm, BorderDirection.Top);
                }
            }
            return fields[0];
        }

        private static FarmFieldBorder NewBorder(Farm farm, ref int nextBorderId)
        {
            var border = new FarmFieldBorder { Id = nextBorderId++ };
            farm.FarmFieldBorders[border.Id] = border;
            return border;
        }

        /// <summary>
        /// The next free field (or border) id of the game: ids are unique over both farms.
        /// </summary>
        private static int NextId(Game game, bool field)
        {
            var max = -1;
            foreach (var player in game.Players.Values)
            {
                IEnumerable<int> ids = field ? (IEnumerable<int>)player.Farm.FarmFields.Keys : player.Farm.FarmFieldBorders.Keys;
                foreach (var id in ids)
                {
                    if (id > max)
                    {
                        max = id;
                    }
                }
            }
            return max + 1;
        }
    }
}
