namespace ddNet.Logic.ABV.Model
{
    public partial class Building
    {
        /// <summary>
        /// The number the effect works with (points per resource, per neighbour or per building,
        /// the minimum animals to breed, room per neighbour field, the discount, animals earned).
        /// </summary>
        public float EffectValue { get; set; }
    }
}
