namespace ddNet.BaseLogic.ddNetMessaging.Signals.Chat
{
    /// <summary>
    /// The answer carrying one chat thread (e.g. the player's notifications thread).
    /// </summary>
    public class ChatThreadSignal
    {
        public ChatThread ChatThread { get; set; }
    }
}
