using System;

namespace ddNet.BaseLogic.Mechanics.ELO_Rating
{
    /// <summary>
    /// One player's ranking result of an ended online game: points before and after, and the rank
    /// name ("Rank" followed by its number).
    /// </summary>
    public class ELOMatchResult
    {
        public Guid AccountId { get; set; }

        public int RankingPointsOld { get; set; }

        public int RankingPoints { get; set; }

        public string RankName { get; set; }
    }
}
