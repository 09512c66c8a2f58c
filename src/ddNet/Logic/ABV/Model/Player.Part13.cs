namespace ddNet.Logic.ABV.Model
{
    public partial class Player
    {
        /// <summary>
        /// What the player collected in this game: the village fields' resources and animals, the
        /// resources and animals of choice the buildings give, and the young of breeding. The
        /// server counts it into the account's statistics when the game ends.
        /// </summary>
        public Statistics Collected { get; set; } = new Statistics();
    }
}
