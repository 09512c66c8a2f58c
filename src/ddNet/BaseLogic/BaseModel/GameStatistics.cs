namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// An account's results over its games of one title, as the server counts them: ranked and
    /// friendly games played, won and lost, and the current ELO score. Each title's statistics
    /// type adds its own counters.
    /// </summary>
    public class GameStatistics : IGameStatistics
    {
        /// <summary>The ELO score an account starts with.</summary>
        public const int StartELOScore = 1000;

        public int PlayedMatches { get; set; }

        public int WonMatches { get; set; }

        public int LostMatches { get; set; }

        public int PlayedFriendlyMatches { get; set; }

        public int WonFriendlyMatches { get; set; }

        public int LostFriendlyMatches { get; set; }

        public int CurrentELOScore { get; set; } = StartELOScore;
    }
}
