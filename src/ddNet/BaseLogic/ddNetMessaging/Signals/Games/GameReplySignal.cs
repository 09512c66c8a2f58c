namespace ddNet.BaseLogic.ddNetMessaging.Signals.Games
{
    /// <summary>
    /// The game hub's answer carrying one game of type G.
    /// </summary>
    public class GameReplySignal<G>
    {
        public G Game { get; set; }
    }
}
