namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    /// <summary>
    /// The game hub's answer to Ranking.
    /// </summary>
    public class RankingReplySignal
    {
        public RankingInfo RankingInfo { get; set; }
    }

    /// <summary>
    /// An account's place in the ranking: its rank name, "Rank" followed by the rank's number
    /// (the index of its badge).
    /// </summary>
    public class RankingInfo
    {
        public string MyRankName { get; set; }
    }
}
