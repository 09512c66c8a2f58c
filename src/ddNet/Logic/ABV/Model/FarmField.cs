using System.Collections.Generic;

namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// One field of a farm: what stands on it, its four borders, the animals on it and the room it
    /// has for them. Capacities are worked out by FarmController.RecalculateAnimalCapacity.
    /// </summary>
    public partial class FarmField
    {
        public int Id { get; set; }

        public BuildingType Building { get; set; } = BuildingType.EmptyFarm;

        public bool FutterTrog { get; set; }

        /// <summary>
        /// The field's place in its column of three: 0 at the bottom (the column's first field),
        /// 1 in the middle, 2 at the top.
        /// </summary>
        public int RowType { get; set; }

        /// <summary>
        /// The pasture the field belongs to, -1 when it is not fenced in.
        /// </summary>
        public int PastureId { get; set; } = -1;

        /// <summary>
        /// The id of the border on each side.
        /// </summary>
        public Dictionary<BorderDirection, int> FarmFieldBorders { get; set; } = new Dictionary<BorderDirection, int>();

        public Dictionary<AnimalType, int> CurrentAnimalsPresent { get; set; } = new Dictionary<AnimalType, int>();

        /// <summary>
        /// The room on this field, only for the kinds that have room here. Room for any kind is
        /// keyed Any while the field (or its pasture) is empty, and by the kind that lives there
        /// once it holds animals, since a field or pasture keeps one kind at a time.
        /// </summary>
        public Dictionary<AnimalType, int> AnimalCapacities { get; set; } = new Dictionary<AnimalType, int>();

        /// <summary>
        /// Free room for animalType on this field; with AnimalType.Any, the free room that any kind
        /// could still take.
        /// </summary>
        public int UnusedFieldAnimalCapacity(AnimalType animalType)
        {
            int capacity;
            AnimalCapacities.TryGetValue(animalType, out capacity);
            int present;
            CurrentAnimalsPresent.TryGetValue(animalType, out present);
            var unused = capacity - present;
            return unused > 0 ? unused : 0;
        }

        public FarmField TopNeighbour(Farm farm)
        {
            return Neighbour(farm, BorderDirection.Top);
        }

        public FarmField BottomNeighbour(Farm farm)
        {
            return Neighbour(farm, BorderDirection.Bottom);
        }

        public FarmField LeftNeighbour(Farm farm)
        {
            return Neighbour(farm, BorderDirection.Left);
        }

        public FarmField RightNeighbour(Farm farm)
        {
            return Neighbour(farm, BorderDirection.Right);
        }

        internal FarmField Neighbour(Farm farm, BorderDirection direction)
        {
            return farm.FarmFieldBorders[FarmFieldBorders[direction]].GetOtherFarmField(this, farm.FarmFields);
        }

        /// <summary>
        /// The number of animals on the field, all kinds together.
        /// </summary>
        internal int AnimalCount()
        {
            var count = 0;
            foreach (var kv in CurrentAnimalsPresent)
            {
                count += kv.Value;
            }
            return count;
        }
    }
}
