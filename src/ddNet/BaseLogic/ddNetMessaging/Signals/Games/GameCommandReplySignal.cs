namespace ddNet.BaseLogic.ddNetMessaging.Signals.Games
{
    /// <summary>
    /// The game hub's answer to a move: the server has taken it.
    /// </summary>
    public class GameCommandReplySignal
    {
    }
}
