namespace ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking
{
    /// <summary>
    /// Leaves the ranked queue of the game with this prefix.
    /// </summary>
    public class CancelMatchMakingSignal
    {
        public string GamePrefix { get; set; }
    }
}
