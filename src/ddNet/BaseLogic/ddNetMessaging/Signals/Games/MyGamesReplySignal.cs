namespace ddNet.BaseLogic.ddNetMessaging.Signals.Games
{
    /// <summary>
    /// The game hub's answer carrying the player's games of type G.
    /// </summary>
    public class MyGamesReplySignal<G>
    {
    }
}
