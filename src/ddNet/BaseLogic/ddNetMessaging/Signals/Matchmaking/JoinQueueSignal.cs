namespace ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking
{
    /// <summary>
    /// Joins the ranked queue of the game hub's game, asking for that many games.
    /// </summary>
    public class JoinQueueSignal
    {
        public int GameRequestCount { get; set; }
    }
}
