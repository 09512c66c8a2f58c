using System.Collections.Generic;
using Newtonsoft.Json;

namespace ddNet.Logic.ABV.Model
{
    /// <summary>
    /// The edge between two farm fields (or between a field and the outside): a fence stands on it
    /// when Occupied.
    /// </summary>
    public partial class FarmFieldBorder
    {
        public int Id { get; set; }

        public bool Occupied { get; set; }

        /// <summary>
        /// The one or two fields this border touches (one at the farm's edge).
        /// </summary>
        [JsonProperty]
        internal List<int> FarmFields { get; set; } = new List<int>();

        /// <summary>
        /// The field on the other side of this border from farmField, or null at the farm's edge.
        /// </summary>
        public FarmField GetOtherFarmField(FarmField farmField, Dictionary<int, FarmField> farmFields)
        {
            foreach (var id in FarmFields)
            {
                if (id != farmField.Id && farmFields.TryGetValue(id, out var other))
                {
                    return other;
                }
            }
            return null;
        }
    }
}
