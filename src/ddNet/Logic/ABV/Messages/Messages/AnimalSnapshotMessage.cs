using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ddNet.Logic.ABV.Model;
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.Logic.ABV.Messages.Messages
{
    /// <summary>
    /// Where both players' animals stand: per player the placed and the owned animals and, as
    /// text, the animals on each field. Sent to keep both farms in step and added to the record
    /// when a game is reloaded.
    /// </summary>
    public class AnimalSnapshotMessage : ddNetMessageBase
    {
        public Guid GameId { get; set; }

        public Dictionary<AnimalType, int> P1PlacedAnimals { get; set; }

        public Dictionary<AnimalType, int> P1AllAnimals { get; set; }

        public string P1FieldInfos { get; set; }

        public Dictionary<AnimalType, int> P2PlacedAnimals { get; set; }

        public Dictionary<AnimalType, int> P2AllAnimals { get; set; }

        public string P2FieldInfos { get; set; }

        public AnimalSnapshotMessage()
        {
        }

        public AnimalSnapshotMessage(Game game)
        {
            GameId = game.Id;
            var farm1 = game.Players[game.PlayerOneID].Farm;
            P1PlacedAnimals = new Dictionary<AnimalType, int>(farm1.PlacedAnimals);
            P1AllAnimals = new Dictionary<AnimalType, int>(farm1.RessourcePool.Animals);
            P1FieldInfos = FarmFieldsToString(farm1.FarmFields);
            var farm2 = game.Players[game.PlayerTwoID].Farm;
            P2PlacedAnimals = new Dictionary<AnimalType, int>(farm2.PlacedAnimals);
            P2AllAnimals = new Dictionary<AnimalType, int>(farm2.RessourcePool.Animals);
            P2FieldInfos = FarmFieldsToString(farm2.FarmFields);
        }

        /// <summary>
        /// Sets the animals on each field of farmFields from fieldInfos (as made by the
        /// constructor: "id:Kind=count,Kind=count;..." with every field listed, empty ones with
        /// nothing after the colon). Fields not listed are left as they are.
        /// </summary>
        public void UpdateFarmFieldsFromString(Dictionary<int, FarmField> farmFields, string fieldInfos)
        {
            if (string.IsNullOrEmpty(fieldInfos))
            {
                return;
            }
            foreach (var fieldInfo in fieldInfos.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = fieldInfo.Split(':');
                var id = int.Parse(parts[0], CultureInfo.InvariantCulture);
                if (!farmFields.TryGetValue(id, out var field))
                {
                    continue;
                }
                field.CurrentAnimalsPresent = new Dictionary<AnimalType, int>();
                if (parts.Length < 2)
                {
                    continue;
                }
                foreach (var animal in parts[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var kv = animal.Split('=');
                    field.CurrentAnimalsPresent[(AnimalType)Enum.Parse(typeof(AnimalType), kv[0])] =
                        int.Parse(kv[1], CultureInfo.InvariantCulture);
                }
            }
        }

        private static string FarmFieldsToString(Dictionary<int, FarmField> farmFields)
        {
            var text = new StringBuilder();
            foreach (var field in farmFields.Values.OrderBy(f => f.Id))
            {
                text.Append(field.Id.ToString(CultureInfo.InvariantCulture)).Append(':');
                text.Append(string.Join(",", field.CurrentAnimalsPresent.Where(kv => kv.Value > 0)
                    .Select(kv => kv.Key + "=" + kv.Value.ToString(CultureInfo.InvariantCulture))));
                text.Append(';');
            }
            return text.ToString();
        }
    }
}
